using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A node of the world map: owner, type, level, six unit slots and the neighbour graph. Owner 0 is
/// neutral, 1.. are ruler ids. A rioting fort keeps its level; WorldController fights it at level 0.
/// </summary>
[AddComponentMenu("World/Fortress")]
public class Fortress : MonoBehaviour {
	public static event Action<Fortress> FortressUpgraded;
	public event Action<Fortress> FortressUpdated;
	public event Action<int> RulerChanged;
	public event Action<List<Character>> UnitChanged;
	
	/* class variables */
	public FORTRESS_TYPE type;
	public int difficulty;
	public Fortress[] neighbors;
	public string castleName;
	public int region;
	public int level = 1;
	
	public tk2dSprite sprite;
	public GameObject highlight;
	public GameObject riot;
	public GameObject weatherEffect;
	
	private int owner;
	private bool isCapital;
	private bool isScouted;
	private int riotTurns;
	private List<Character> units;
	private Vector3 baseScale;
	
	void Awake() {
		units = new List<Character>(new Character[ZenvonixConstants.MAX_UNIT_FORMATION]);
		baseScale = transform.localScale;
	}
	
	public int Owner {
		get { return owner; }
		set {
			bool changed = owner != value;
			owner = value;
			if (changed && RulerChanged != null) {
				RulerChanged(owner);
			}
		}
	}
	
	public int Level { get { return level; } }
	public int Region { get { return region; } }
	public string CastleName { get { return castleName; } }
	public bool IsCapital { get { return isCapital; } set { isCapital = value; } }
	public bool IsScouted { get { return isScouted; } set { isScouted = value; } }
	public bool IsRioted { get { return riotTurns > 0; } }
	public bool IsOwnedByPlayer { get { return owner == 1; } }
	public List<Character> Units { get { return units; } }
	
	public bool IsEmpty {
		get {
			for (int i = 0; i < units.Count; i++) {
				if (units[i] != null) return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Units are weighed by DeployCost against a capacity of FORTRESS_CAPACITY, the same budget the
	/// AI gives a team.
	/// </summary>
	public int Capacity { get { return ZenvonixConstants.FORTRESS_CAPACITY; } }
	
	public int CurrentCapacity {
		get {
			int total = 0;
			for (int i = 0; i < units.Count; i++) {
				if (units[i] != null) total += units[i].DeployCost;
			}
			return total;
		}
	}
	
	public Resource Income { get { return ZenvonixConstants.FORTRESS_INCOME[type][level]; } }
	public Resource NextIncome { get { return ZenvonixConstants.FORTRESS_INCOME[type][level + 1]; } }
	
	public bool IsOwnedBy(int rulerID) {
		return owner == rulerID;
	}
	
	#region UNITS
	public void AssignUnit(Character unit, int slot) {
		units[slot] = unit;
		OnUnitChanged();
	}
	
	public void AssignUnitNoUpdate(Character unit, int slot) {
		units[slot] = unit;
	}
	
	/// <summary>
	/// Refused when the slot's new unit would take the garrison over its capacity.
	/// </summary>
	public bool TryAssignUnit(Character unit, int slot) {
		int cost = CurrentCapacity + (unit != null ? unit.DeployCost : 0) - (units[slot] != null ? units[slot].DeployCost : 0);
		if (cost > Capacity) return false;
		AssignUnit(unit, slot);
		return true;
	}
	
	/// <summary>
	/// Empties the slots in place; the list itself is kept, since ArrangeUnitController edits it.
	/// </summary>
	public void ClearUnits(bool update) {
		for (int i = 0; i < units.Count; i++) {
			units[i] = null;
		}
		if (update) OnUnitChanged();
	}
	
	/// <summary>
	/// Moves units forward into empty slots of the same column (slots 0, 2, 4 and 1, 3, 5), like
	/// ArrangeUnitController.
	/// </summary>
	public void OrganizeUnits() {
		for (int a = 0; a < units.Count; a++) {
			if (units[a] != null) continue;
			for (int b = a + 2; b < units.Count; b += 2) {
				if (units[b] != null) {
					units[a] = units[b];
					units[b] = null;
					break;
				}
			}
		}
		OnUnitChanged();
	}
	
	public void RemoveHeroes() {
		for (int i = 0; i < units.Count; i++) {
			if (units[i] != null && units[i].IsHero) units[i] = null;
		}
		OnUnitChanged();
	}
	
	private void OnUnitChanged() {
		if (UnitChanged != null) UnitChanged(units);
	}
	#endregion
	
	#region MAP
	public List<Fortress> GetEnemyNeighbors() {
		List<Fortress> list = new List<Fortress>();
		for (int i = 0; i < neighbors.Length; i++) {
			if (neighbors[i].owner != owner) list.Add(neighbors[i]);
		}
		return list;
	}
	
	public int GetNeighborCount() {
		return neighbors.Length;
	}
	
	public int GetNeighborCount(int rulerID) {
		int count = 0;
		for (int i = 0; i < neighbors.Length; i++) {
			if (neighbors[i].owner == rulerID) count++;
		}
		return count;
	}
	
	/// <summary>
	/// True when forts of this owner lead from here to the owner's capital. Neutral forts have no
	/// capital, so they are never connected.
	/// </summary>
	public bool IsConnected() {
		List<Fortress> visited = new List<Fortress>();
		Queue<Fortress> queue = new Queue<Fortress>();
		visited.Add(this);
		queue.Enqueue(this);
		while (queue.Count > 0) {
			Fortress f = queue.Dequeue();
			if (f.isCapital) return true;
			for (int i = 0; i < f.neighbors.Length; i++) {
				Fortress n = f.neighbors[i];
				if (n.owner == owner && !visited.Contains(n)) {
					visited.Add(n);
					queue.Enqueue(n);
				}
			}
		}
		return false;
	}
	#endregion
	
	#region LEVEL AND RIOT
	/// <summary>
	/// The cost table's length is the top level: level 1 pays cost[1], level 2 pays cost[2].
	/// </summary>
	public bool IsLevelMaxed() {
		return level >= ZenvonixConstants.FORTRESS_UPGRADE_COST_FORTRESS[type].Length;
	}
	
	public Resource GetLevelUpCost() {
		return ZenvonixConstants.FORTRESS_UPGRADE_COST_FORTRESS[type][level];
	}
	
	/// <summary>
	/// The caller pays. The sprite changes in AnimateUpgrade, which WorldController queues.
	/// </summary>
	public void LevelUp() {
		level++;
		if (FortressUpgraded != null) FortressUpgraded(this);
		OnUpdated();
	}
	
	/// <summary>
	/// WorldController progresses riots at the end of every ruler's turn, so a riot lasts one round.
	/// </summary>
	public void SetRiot(int rulerCount) {
		riotTurns = rulerCount;
		OnUpdated();
	}
	
	public void ProgressRiot() {
		if (riotTurns > 0) riotTurns--;
	}
	
	public void StopRiot() {
		riotTurns = 0;
	}
	
	private void OnUpdated() {
		if (FortressUpdated != null) FortressUpdated(this);
	}
	#endregion
	
	#region SAVE
	/// <summary>
	/// "owner;type;level;capital;scouted;riot;unit0&amp;..&amp;unit5", a unit in Character's text and an
	/// empty slot as nothing. Free of '^', ',', '$' and the "&lt;/..&gt;" tags of the outer formats.
	/// </summary>
	public override string ToString() {
		string unitData = string.Empty;
		for (int i = 0; i < units.Count; i++) {
			unitData += (units[i] != null ? units[i].ToString() : string.Empty) + (i == units.Count - 1 ? string.Empty : "&");
		}
		return owner + ";" + (int)type + ";" + level + ";" + isCapital + ";" + isScouted + ";" + riotTurns + ";" + unitData;
	}
	
	public static void Parse(string data, Fortress target) {
		string[] temp = data.Split(';');
		target.Owner = int.Parse(temp[0]);
		target.type = (FORTRESS_TYPE)int.Parse(temp[1]);
		target.level = int.Parse(temp[2]);
		target.isCapital = bool.Parse(temp[3]);
		target.isScouted = bool.Parse(temp[4]);
		target.riotTurns = int.Parse(temp[5]);
		
		string[] unitData = temp[6].Split('&');
		for (int i = 0; i < target.units.Count; i++) {
			target.units[i] = i < unitData.Length ? Character.Parse(unitData[i]) : null;
		}
		target.OnUpdated();
	}
	#endregion
	
	#region VISUALS
	public void Highlight(bool on) {
		highlight.SetActive(on);
		// A highlighted fort stands in front of the map overlay, which takes the taps on the others.
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(p.x, p.y, on ? -10f : 0f);
	}
	
	public void UpdateSprite() {
		sprite.SetSprite(ZenvonixConstants.FORTRESS_SPRITE_NAMES[type][level]);
		riot.SetActive(IsRioted);
	}
	
	public void UpdateParticle(int weather) {
		weatherEffect.SetActive(weather != ZenvonixConstants.WEATHER_NONE && weather == region);
	}
	
	/// <summary>
	/// A fallen capital turns into a special fort: the new sprite blinks in.
	/// </summary>
	public void BlinkTransform() {
		UpdateSprite();
		BlinkWhite();
	}
	
	public Coroutine BlinkWhite() {
		return BlinkWhite(0.5f);
	}
	
	public Coroutine BlinkWhite(float dur) {
		return StartCoroutine(StartBlinking(dur));
	}
	
	private IEnumerator StartBlinking(float dur) {
		float t = 0f;
		while (t < dur) {
			t += Time.deltaTime;
			// Flashes every 0.1 s between a faded and the normal tint.
			sprite.color = (int)(t / 0.1f) % 2 == 0 ? new Color(1f, 1f, 1f, 0.4f) : Color.white;
			yield return null;
		}
		sprite.color = Color.white;
	}
	
	public Coroutine Squish() {
		return StartCoroutine(Scale(new Vector3(1.15f, 0.85f, 1f), 0.2f));
	}
	
	public Coroutine AnimateUpgrade() {
		return StartCoroutine(StartUpgrading());
	}
	
	private IEnumerator StartUpgrading() {
		yield return StartCoroutine(Scale(new Vector3(0.8f, 0.8f, 1f), 0.25f));
		UpdateSprite();
		yield return StartCoroutine(Scale(new Vector3(1.2f, 1.2f, 1f), 0.25f));
		yield return BlinkWhite(0.3f);
	}
	
	/// <summary>
	/// Goes out to the given scale factor and back to the original scale over dur.
	/// </summary>
	private IEnumerator Scale(Vector3 factor, float dur) {
		Vector3 target = Vector3.Scale(baseScale, factor);
		float t = 0f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			float k = 1f - Mathf.Abs(t / dur * 2f - 1f);
			transform.localScale = Vector3.Lerp(baseScale, target, k);
			yield return null;
		}
		transform.localScale = baseScale;
	}
	#endregion
}
