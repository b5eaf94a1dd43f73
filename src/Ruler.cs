/*
 * Holds one player's campaign state: resources, energy points, crown, two heroes, free units,
 * owned fortresses, items, unit and skill levels, unlocked units and quest counts. Property
 * setters for resources, EP, max EP, crown and max population raise the matching instance events,
 * while several methods write the backing fields directly and raise nothing. Population counts
 * free units plus units garrisoned in owned fortresses. ToString and Parse round-trip the state as
 * '$'-separated sections in a fixed order. During setup the ruler id must be set before fortresses
 * are claimed, since ownership is stamped from it, and SetHero1 must precede SetHero2, which reads
 * both hero ids to reset all unit levels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("World/Ruler")]
public class Ruler
{
	public event Action<Resource> ResourceChanged;
	public event Action<int, int> EPChanged;
	public event Action<int> CrownChanged;
	public event Action<int, int> PopulationChanged;
	/// <summary>
	/// Static, so it fires for every ruler's defeat, and RemoveEvents does not clear it.
	/// </summary>
	public static event Action<Ruler> RulerDefeated;

	public Resource TotalResources { get { return resource; } set { resource = value; OnResourcesChanged(); } }
	public int RulerID { get { return rulerID; } }
	public bool IsDefeated { get { return isDefeated; } }
	public int MaxEP { get { return maxEp; } set { maxEp = value; OnEPChanged(); } }
	public int EP { get { return ep; } set { ep = value; OnEPChanged(); } }
	/// <summary>
	/// Clamped only from above: assigning 57 stores 50, while negative values pass through
	/// unchanged. The event fires in either case.
	/// </summary>
	public int Crown 
	{ 
		get{ return crown; } 
		set
		{ 
			crown = value;
			if(crown > 50)
			{
				crown = 50;
			}
			OnCrownChanged(); 
		} 
	}

	private int rulerID;
	private Fortress capital;
	/// <summary>
	/// HeroPair is a struct, so these fields hold the hero state itself, and the Hero1/Hero2
	/// getters hand out copies.
	/// </summary>
	private HeroPair hero1;
	private HeroPair hero2;
	
	/// <summary>
	/// Free units that are not placed in any fortress. Fortress garrisons live in each
	/// Fortress.Units and are counted separately.
	/// </summary>
	private List<Character> units = new List<Character>();
	
	private List<Fortress> fortresses = new List<Fortress>();
	
	
	/// <summary>
	/// Cache filled by UpdateConnectedCastles. It stays stale until that method is called again
	/// after ownership changes.
	/// </summary>
	private List<Fortress> connectedForts = new List<Fortress>();
	
	private Resource resource;	
	private int ep; //Energy Point
	private int maxEp;
	
	private int maxPopulation;

	private int crown = 0;

	private bool isDefeated = false;
	
	private Dictionary<int, int> unitUpgrade;
	private Dictionary<int, int> unitSkill1Level;
	private Dictionary<int, int> unitSkill2Level;
	private Dictionary<int, int> items = new Dictionary<int, int>();
	/// <summary>
	/// Maps a unit id to its unlocked flag. After Parse, an entry may be present with the value
	/// false.
	/// </summary>
	private Dictionary<int, bool> unlockedUnits;
	private Dictionary<int, int> completedQuests = new Dictionary<int, int>();

	private int favoriteUnits = 0;

	/// <summary>
	/// Pre-unlocks every category 0 unit, and category 1 units only when Data reports them
	/// unlocked; other categories start locked. EP starts full at 5.
	/// </summary>
	public Ruler()
	{
		unlockedUnits = new Dictionary<int, bool>();
		foreach(UnitData unit in ZenvonixData.UnitDictionary.Values)
		{
			if(unit.Category == 0)
			{
				unlockedUnits.Add(unit.ID, true);
			}
			else if(unit.Category == 1 && Data.IsUnitUnlocked(unit.ID))
			{
				unlockedUnits.Add(unit.ID, true);
			}
		}

		unitUpgrade = new Dictionary<int, int>();
		unitSkill1Level = new Dictionary<int, int>();
		unitSkill2Level = new Dictionary<int, int>();

		maxEp = 5;
		ep = maxEp;
	}

	public Fortress Capital { get { return capital; } }

	/// <summary>
	/// Counts only non-null entries, because fortress unit lists may hold empty slots. The total is
	/// free units plus the garrisons of every owned fortress.
	/// </summary>
	public int TotalPopulation
	{
		get
		{
			int pop = 0;
			for(int i = 0; i < units.Count; i++)
			{
				if(units[i] != null)
				{
					pop++;
				}
			}
			
			for(int i = 0; i < fortresses.Count; i++)
			{
				int fortPop = 0;
				List<Character> fortUnits = fortresses[i].Units;
				for(int j = 0; j < fortUnits.Count; j++)
				{
					if(fortUnits[j] != null)
					{
						fortPop++;
					}
				}
				
				pop += fortPop;
			}
			
			return pop;
		}
	}
	
	public int MaxPopulation { get { return maxPopulation; } set { maxPopulation = value; OnPopulationChanged(); } }
	public bool IsPopulationMaxed { get { return TotalPopulation >= MaxPopulation; } }
	
	public int Hero1ID { get { return hero1.heroID; } }
	public int Hero2ID { get { return hero2.heroID; } }
	
	/// <summary>
	/// Ignores id and always returns 1.
	/// </summary>
	public float GetFavoriteUnitValue(int id)
	{
		return 1.0f;
	}
	
	/// <summary>
	/// Assigning replaces the whole struct. Changing a field on the value read back does not affect
	/// the ruler.
	/// </summary>
	public HeroPair Hero1 { get { return hero1; } set { hero1 = value; } }
	public HeroPair Hero2 { get { return hero2; } set { hero2 = value; } }
	/// <summary>
	/// These are the live lists, not copies. Edits made through them raise no population event.
	/// </summary>
	public List<Character> Units { get { return units; } }
	public List<Fortress> Forts { get { return fortresses; } }
	public int FavoriteID { get { return favoriteUnits; } }

	public void SetFavorite(int favID)
	{
		favoriteUnits = favID;
	}

	/// <summary>
	/// Each dictionary is written as key|value pairs joined by a section-specific tag. A
	/// Dictionary's Keys and Values enumerate in the same order, so keys[i] pairs with values[i].
	/// An empty collection yields an empty section.
	/// </summary>
	public override string ToString ()
	{
		string allUnitsData = string.Empty;
		for(int i = 0; i < units.Count; i++)
		{
			if(units[i] == null)
			{
				Debug.Log("Unit " + i + " is null");
			}
			allUnitsData += units[i].ToString() + (i == units.Count - 1 ? string.Empty : "</ch>");
		}
		
		//itemStatus
		string itemStatusData = string.Empty;
		List<int> keys = new List<int>(items.Keys);
		List<int> values = new List<int>(items.Values);
		for(int i = 0; i < items.Values.Count; i++)
		{
			itemStatusData += keys[i] + "|" + values[i] + (i == items.Values.Count - 1 ? string.Empty : "</it>");
		}

		//unitUpgrade
		string unitUpgradeData = string.Empty;
		keys = new List<int>(unitUpgrade.Keys);
		values = new List<int>(unitUpgrade.Values);
		for(int i = 0; i < unitUpgrade.Keys.Count; i++)
		{
			unitUpgradeData += keys[i] + "|" + values[i] + (i == unitUpgrade.Keys.Count - 1 ? string.Empty : "</up>");
		}

		//unitSkill1
		string unitSkill1Data = string.Empty;
		keys = new List<int>(unitSkill1Level.Keys);
		values = new List<int>(unitSkill1Level.Values);
		for(int i = 0; i < unitSkill1Level.Keys.Count; i++)
		{
			unitSkill1Data += keys[i] + "|" + values[i] + (i == unitSkill1Level.Keys.Count - 1 ? string.Empty : "</s1>");
		}

		//unitSkill2
		string unitSkill2Data = string.Empty;
		keys = new List<int>(unitSkill2Level.Keys);
		values = new List<int>(unitSkill2Level.Values);
		for(int i = 0; i < unitSkill2Level.Keys.Count; i++)
		{
			unitSkill2Data += keys[i] + "|" + values[i] + (i == unitSkill2Level.Keys.Count - 1 ? string.Empty : "</s2>");
		}

		//unlocked units
		string unlockedUnitData = string.Empty;
		keys = new List<int>(unlockedUnits.Keys);
		List<bool> values2 = new List<bool>(unlockedUnits.Values);
		for(int i = 0; i < unlockedUnits.Count; i++)
		{
			unlockedUnitData += keys[i] + "|" + values2[i] + (i == keys.Count - 1 ? string.Empty : "</ul>");
		}

		//quest completed
		string questCompletedData = string.Empty;
		keys = new List<int>(completedQuests.Keys);
		values = new List<int>(completedQuests.Values);
		for(int i = 0; i < completedQuests.Count; i++)
		{
			questCompletedData += keys[i] + "|" + values[i] + (i == keys.Count - 1 ? string.Empty : "</q>");
		}

		// Argument 12 is the '$' separator, so after crown the argument numbers run one ahead of
		// the split index Parse uses. Unlocked units land at temp[12], quests at 13, the favorite
		// at 14 and the defeat flag at 15.
		return string.Format("{0}{12}{1}{12}{2}{12}{3}{12}{4}{12}{5}{12}{6}{12}{7}{12}{8}{12}{9}{12}{10}{12}{11}{12}{13}{12}{14}{12}{15}{12}{16}",
		                     new object[] 
		                     { 
			rulerID,					//0
			allUnitsData, 				//1
			resource.ToString(), 		//2
			ep.ToString(), 				//3
			maxEp.ToString(), 			//4
			hero1.ToString(), 			//5
			hero2.ToString(), 			//6
			itemStatusData, 			//7
			unitUpgradeData, 			//8
			unitSkill1Data, 			//9
			unitSkill2Data,				//10
			crown,						//11
			"$",						//12
			unlockedUnitData,			//13
			questCompletedData,			//14
			favoriteUnits,				//15
			isDefeated					//16
		});
	}
		
	/// <summary>
	/// Builds a fresh Ruler, so the constructor's default unlocks are created first and then
	/// discarded by the Clear below. A missing section or a non-numeric field throws from the array
	/// index or int.Parse, and a duplicate key throws from Dictionary.Add.
	/// </summary>
	public static Ruler Parse(string data)
	{
		Ruler ruler = new Ruler();
		string[] temp = data.Split('$');
		ruler.rulerID = int.Parse(temp[0]);
		
		//parse units
		string[] unitRawData = temp[1].Split(Tag.CharacterSeparator, StringSplitOptions.None);
		for(int i = 0; i < unitRawData.Length; i++)
		{
			Character character = Character.Parse(unitRawData[i]);
			
			// Character.Parse may yield null for a segment; those are dropped rather than stored.
			if(character != null)
			{
				ruler.units.Add(character);
			}
		}
		ruler.resource = Resource.Parse(temp[2]);			//resource
		ruler.ep = int.Parse(temp[3]);						//energy point
		ruler.maxEp = int.Parse(temp[4]);					//max ep
		
		ruler.hero1 = HeroPair.Parse(temp[5]);				//hero1
		ruler.hero2 = HeroPair.Parse(temp[6]);				//hero2

		//Items
		string[] unitRawItemStatus = temp[7].Split(Tag.ItemSeparator, StringSplitOptions.None);
		for(int i = 0; i < unitRawItemStatus.Length; i++)
		{
			string[] keyValue = unitRawItemStatus[i].Split(Tag.ItemKeyValueSeparator, StringSplitOptions.None);
			// An empty section splits into one empty string, whose key/value split has length 1.
			// That segment is skipped here, so no entry is added.
			if(keyValue.Length == 2)
			{
				ruler.items.Add(int.Parse(keyValue[0]), int.Parse(keyValue[1]));
			}
		}

		//Unit Upgrade
		string[] unitRawUpgrade = temp[8].Split(Tag.UpgradeSepataror, StringSplitOptions.None);
		for(int i = 0; i < unitRawUpgrade.Length; i++)
		{
			string[] keyValue = unitRawUpgrade[i].Split(Tag.UpgradeKeyValueSeparator, StringSplitOptions.None);
			if(keyValue.Length == 2)
			{
				ruler.unitUpgrade.Add(int.Parse(keyValue[0]), int.Parse(keyValue[1]));
			}
		}

		//Unit Skill 1
		string[] unitRawSkill1Status = temp[9].Split(Tag.Skill1Separator, StringSplitOptions.None);
		for(int i = 0; i < unitRawSkill1Status.Length; i++)
		{
			string[] keyValue = unitRawSkill1Status[i].Split(Tag.Skill1KeyValueSeparator, StringSplitOptions.None);
			if(keyValue.Length == 2)
			{
				ruler.unitSkill1Level.Add(int.Parse(keyValue[0]), int.Parse(keyValue[1]));
			}
		}

		//Unit Skill 2
		string[] unitRawSkill2Status = temp[10].Split(Tag.Skill2Separator, StringSplitOptions.None);
		for(int i = 0; i < unitRawSkill2Status.Length; i++)
		{
			string[] keyValue = unitRawSkill2Status[i].Split(Tag.Skill2KeyValueSeparator, StringSplitOptions.None);
			if(keyValue.Length == 2)
			{
				ruler.unitSkill2Level.Add(int.Parse(keyValue[0]), int.Parse(keyValue[1]));
			}
		}

		//Crown
		ruler.Crown = int.Parse(temp[11]);

		//Unlocked Unit
		string[] unlockedUnitsRaw = temp[12].Split(Tag.UnlockedSeparator, StringSplitOptions.None);
		// Replaces the constructor defaults with exactly the saved flags.
		ruler.unlockedUnits.Clear();
		for(int i = 0; i < unlockedUnitsRaw.Length; i++)
		{
			string[] keyValue = unlockedUnitsRaw[i].Split(Tag.UnlockedKeyValueSeparator, StringSplitOptions.None);
			if(keyValue.Length == 2)
			{
				ruler.unlockedUnits.Add(int.Parse(keyValue[0]), bool.Parse(keyValue[1]));
			}
		}

		//Quest Completed
		string[] questCompleted = temp[13].Split(Tag.QuestSeparator, StringSplitOptions.None);
		ruler.completedQuests.Clear();
		for(int i = 0; i < questCompleted.Length; i++)
		{
			string[] keyValue = questCompleted[i].Split(Tag.QuestKeyValueSeparator, StringSplitOptions.None);
			if(keyValue.Length == 2)
			{
				ruler.completedQuests.Add(int.Parse(keyValue[0]), int.Parse(keyValue[1]));
			}
		}

		ruler.favoriteUnits = int.Parse(temp[14]);

		ruler.isDefeated = bool.Parse (temp [15]);

		return ruler;
	}

	/// <summary>
	/// The setter copies the given dictionary and ignores null. The getter returns the live
	/// dictionary.
	/// </summary>
	public Dictionary<int, int> Items
	{
		get
		{
			return items;
		}
		set
		{
			if(value != null)
			{
				items = new Dictionary<int, int>(value);
			}
		}
	}
	
	private void OnResourcesChanged()
	{
		if (ResourceChanged != null)
			ResourceChanged(resource);
	}
	
	private void OnEPChanged()
	{
		if (EPChanged != null)
			EPChanged(ep, maxEp);
	}
	
	private void OnCrownChanged()
	{
		if(CrownChanged != null)
		{
			CrownChanged(crown);
		}
	}
	
	public int AccumulatedCrown
	{
		get
		{
			// Crown minus 5, so the result is negative below 5: crown 12 gives 7, and crown 0
			// gives -5.
			int acc = 0;

			acc += crown;
			acc -= 5;

			return acc;
		}
	}
	
	/// <summary>
	/// Public so code that edits Units or fortress garrisons directly can refresh listeners. It
	/// recomputes TotalPopulation on every call.
	/// </summary>
	public void OnPopulationChanged()
	{
		if (PopulationChanged != null)
			PopulationChanged(TotalPopulation, maxPopulation);
	}

	/// <summary>
	/// Clears only the instance events; the static RulerDefeated keeps its handlers.
	/// </summary>
	public void RemoveEvents()
	{
		ResourceChanged = null;
		EPChanged = null;
		CrownChanged = null;
		PopulationChanged = null;
	}

	public void SetRulerID(int id)
	{
		rulerID = id;
	}
	
	/// <summary>
	/// Deducts through the EP property, so EPChanged fires. With ep 2 and amount 3, it returns
	/// false and leaves ep unchanged.
	/// </summary>
	public bool ReduceEP(int amount)
	{
		if (ep >= amount)
		{
			EP -= amount;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Raises both the maximum and the current value through the fields, so no EPChanged fires. The
	/// clamp only bites when ep already exceeded maxEp: ep 7, max 5 and amount 1 give 6.
	/// </summary>
	public void IncreaseEP(int amount)
	{
		maxEp += amount;
		ep += amount;
		if(ep > maxEp)
		{
			ep = maxEp;
		}
	}
	
	/// <summary>
	/// Writes both fields directly, so listeners are not informed until the next EP or MaxEP
	/// assignment.
	/// </summary>
	public void SetEP(int val)
	{
		ep = val;
		maxEp = val;
	}

	/// <summary>
	/// Goes through the property so that EPChanged fires.
	/// </summary>
	public void RefreshEP()
	{
		EP = maxEp;
	}
	
	/// <summary>
	/// Stamps Owner from rulerID, so SetRulerID must come first. The capital is not added to the
	/// fortress list here. AdjustPopulation then sets the population cap from the capital's level.
	/// </summary>
	public void SetInitialCapital(Fortress fort)
	{
		capital = fort;
		capital.type = FORTRESS_TYPE.CAPITAL;
		capital.IsCapital = true;
		capital.UpdateSprite();
		capital.Owner = rulerID;
		AdjustPopulation();
	}
	
	public void SetInitialFortresses(Fortress[] forts)
	{
		for(int i = 0; i < forts.Length; i++)
		{
			forts[i].Owner = rulerID;
			fortresses.Add(forts[i]);
		}
	}

	/// <summary>
	/// Assumes the capital is set and has at least two neighbors. Returns the capital and its first
	/// two neighbors, in that order.
	/// </summary>
	public Fortress[] GetInitFortress()
	{
		Fortress[] ret = new Fortress[3];

		ret[0] = capital;
		ret[1] = capital.neighbors[0];
		ret[2] = capital.neighbors[1];

		return ret;
	}

	/// <summary>
	/// Index 0 selects the first slot; any other value selects the second.
	/// </summary>
	public void SetHero(int heroIndex, HeroPair hero)
	{
		if(heroIndex == 0)
		{
			SetHero1(hero);
		}
		else
		{
			SetHero2(hero);
		}
	}
	
	public void SetHero1(HeroPair hero)
	{
		//add hero as unit
		hero1 = hero;
		
		Character character = new Character(hero1.heroID, 1);
		units.Add(character);
		
		// Dictionary.Add throws if the hero id is already a key, which includes any id the
		// constructor pre-unlocked.
		unlockedUnits.Add(hero1.heroID, true);
		OnPopulationChanged();
	}
	
	public void SetHero2(HeroPair hero)
	{
		//add hero as unit
		hero2 = hero;
		
		Character character = new Character(hero2.heroID, 1);
		units.Add(character);
		
		unlockedUnits.Add(hero2.heroID, true);
		OnPopulationChanged();	
		
		// Runs here, after both hero ids are known, because the reset adds level entries keyed by
		// both heroes.
		SetDefaultUnitLevel();
	}
	
	/// <summary>
	/// Discards all existing upgrade and skill levels. Units 1 to 8 get upgrade and skill 1 at
	/// level 1, unit 23 gets level 5 in all three tables, and both heroes get level 1 in all three.
	/// Hero ids that equal each other, 1 to 8 or 23 make Add throw. The capacities are only sizing
	/// hints.
	/// </summary>
	public void SetDefaultUnitLevel()
	{
		unitUpgrade = new Dictionary<int, int>(11); 		//11 available units
		unitSkill1Level = new Dictionary<int, int>(11); 	//11 available units
		unitSkill2Level = new Dictionary<int, int>(3); 		//3 available units
		
		for(int i = 1; i < 9; i++)							//8 available normal unit
		{
			unitUpgrade.Add(i, 1);
			unitSkill1Level.Add(i, 1);
		}

		int extra = 23;
		unitUpgrade.Add(extra, 5);
		unitSkill1Level.Add(extra, 5);
		unitSkill2Level.Add(extra, 5);

		unitUpgrade.Add(hero1.heroID, 1);
		unitUpgrade.Add(hero2.heroID, 1);
		
		unitSkill1Level.Add(hero1.heroID, 1);
		unitSkill1Level.Add(hero2.heroID, 1);
		
		unitSkill2Level.Add(hero1.heroID, 1);
		unitSkill2Level.Add(hero2.heroID, 1);
	}
	
	/// <summary>
	/// Unlike AddFortress, this leaves each fort's Owner as it is. It takes the capital from the
	/// IsCapital flag; if several forts are flagged, the last one wins.
	/// </summary>
	public void SetFortresses(Fortress[] forts)
	{
		for(int i = 0; i < forts.Length; i++)
		{
			fortresses.Add(forts[i]);
			if(forts[i].IsCapital)
			{
				capital = forts[i];
			}
		}
	}

	public void AddFortress(Fortress fort)
	{
		fortresses.Add(fort);
		fort.Owner = rulerID;
	}
	
	public void RemoveFortress(Fortress fort)
	{
		// Losing the capital defeats the ruler. The fort is demoted, and RulerDefeated fires while
		// the fortress list is still intact. Then every fortress is released to owner 0 and
		// emptied of heroes. The capital field keeps pointing at the old fort.
		if(fort == capital)
		{
			fort.type = FORTRESS_TYPE.SPECIAL;
			fort.IsCapital = false;
			fort.BlinkTransform();
			
			isDefeated = true;

			if(RulerDefeated != null)
			{
				RulerDefeated(this);
			}

			//Change all fortresses' owner to 0
			for(int i = 0; i < fortresses.Count; i++)
			{
				fortresses[i].Owner = 0;
				fortresses[i].RemoveHeroes();
			}
			fortresses.Clear();
		}
		else
		{
			fortresses.Remove(fort);
			fort.Owner = 0;
		}
	}

	public void AddUnit(Character unit, bool updatePopulationLabel)
	{
		units.Add(unit);
		if(updatePopulationLabel)
		{
			OnPopulationChanged();
		}
	}
	
	public Character AddNewUnit(int unitID)
	{
		return AddNewUnit(unitID, true);
	}
	
	/// <summary>
	/// New units take the ruler's current upgrade and skill levels, each 1 when the unit has no
	/// entry.
	/// </summary>
	public Character AddNewUnit(int unitID, bool updatePopulation)
	{
		Character character = new Character(unitID, GetCurrentUnitLevel(unitID));
		character.Skill1Level = GetCurrentSkill1Level(unitID);
		character.Skill2Level = GetCurrentSkill2Level(unitID);
		AddUnit(character, updatePopulation);
		return character;
	}
	
	/// <summary>
	/// Searches free units only, so garrisoned units are not found.
	/// </summary>
	public bool HasUnit(int unitID)
	{
		for(int i = 0; i < units.Count; i++)
		{
			if(units[i].ID == unitID)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Moves garrisons back to the free list as newly built Characters of the same id, without
	/// per-unit events. TotalPopulation already counted them, so the total is unchanged.
	/// ClearUnits(true) then empties each fort.
	/// </summary>
	public void UnassignAllUnits()
	{
		for(int i = 0; i < Forts.Count; i++)
		{
			List<Character> assignedUnits = Forts[i].Units;
			for(int j = 0; j < assignedUnits.Count; j++)
			{
				if(assignedUnits[j] != null)
				{
					AddUnit(new Character(assignedUnits[j].ID, this), false);
				}
			}
			
			Forts[i].ClearUnits(true);
		}
	}
	
	//shorcuts
	public bool IsApEnoughToInvade { get { return ep >= 3; } }
	
	/// <summary>
	/// Throws KeyNotFoundException for an id missing from ItemDictionary. Only gold is compared.
	/// </summary>
	public bool CanBuyItem(int itemID)
	{
		return TotalResources.gold >= ZenvonixData.ItemDictionary[itemID].Price;
	}

	public int GetItemCount(int itemID)
	{
		return items.ContainsKey(itemID) ? items[itemID] : 0;
	}
	
	public void AddItem(int itemID)
	{
		if(items.ContainsKey(itemID))
		{
			items[itemID]++;
		}
		else
		{
			items.Add(itemID, 1);
		}
	}

	public bool CanBuyUnit(int unitID)
	{
		return Resource.BiggerOrEqualThan(TotalResources, ZenvonixConstants.UNIT_COST[unitID]);
	}

	public void CompleteQuest(int questID)
	{
		if(completedQuests.ContainsKey(questID))
		{
			completedQuests[questID]++;
		}
		else
		{
			completedQuests.Add(questID, 1);
		}
	}

	public int GetQuestCompletedCount(int questID)
	{
		if(completedQuests.ContainsKey(questID))
		{
			return completedQuests[questID];
		}

		return 0;
	}

	/// <summary>
	/// Hero1 is matched first. The cost is read from a copy, but life must be written to the field
	/// itself: HeroPair is a struct, so changing deadHero would not touch hero1 or hero2.
	/// deathCount is not changed here. With spendResource false, the revive is free.
	/// </summary>
	public bool Revive(int heroID, bool spendResource)
	{
		HeroPair deadHero = new HeroPair();
		if(hero1.heroID == heroID)
		{
			deadHero = hero1;
		}
		else if(hero2.heroID == heroID)
		{
			deadHero = hero2;
		}
		else
		{
			return false;
		}
		
		if(spendResource)
		{
			if(CanRevive(heroID))
			{
				SpendResources(deadHero.ReviveCost);
			}
			else
			{
				return false;
			}
		}
		
		if(hero1.heroID == heroID)
		{
			hero1.life = 3;
		}
		else if(hero2.heroID == heroID)
		{
			hero2.life = 3;
		}
		
		//add dead unit
		AddNewUnit(heroID);
		
		return true;
	}
	
	/// <summary>
	/// Returns false for an id that is in neither hero slot.
	/// </summary>
	public bool CanRevive(int heroID)
	{
		if(hero1.heroID == heroID)
		{
			return Resource.BiggerOrEqualThan(TotalResources, hero1.ReviveCost);
		}
		else if(hero2.heroID == heroID)
		{
			return Resource.BiggerOrEqualThan(TotalResources, hero2.ReviveCost);
		}
		
		return false;
	}
	
	public int GetCurrentUnitLevel(int unitID)
	{
		if(unitUpgrade.ContainsKey(unitID))
		{
			return unitUpgrade[unitID];
		}
		else
		{
			return 1;
		}
	}
	
	/// <summary>
	/// A level is maxed once it reaches the cost table length. With four entries, levels 1 to 3 can
	/// still upgrade.
	/// </summary>
	public bool IsUpgradeMaxed(int unitID)
	{
		if(unitUpgrade.ContainsKey(unitID))
		{
			return unitUpgrade[unitID] >= ZenvonixConstants.UNIT_UPGRADE_COST[unitID].Length;
		}
		else
		{
			return false;
		}
	}
	
	public bool CanUpgradeUnit(int unitID)
	{
		if(!unitUpgrade.ContainsKey(unitID))
		{
			return false;
		}
		
		int level = unitUpgrade[unitID];
		if(level >= ZenvonixConstants.UNIT_UPGRADE_COST[unitID].Length)
		{
			return false;
		}
		else
		{
			// Level L pays cost entry L, so level 1 pays entry 1 and entry 0 is never read here. A
			// unit without an entry cannot be upgraded.
			bool ret = Resource.BiggerOrEqualThan(TotalResources, ZenvonixConstants.UNIT_UPGRADE_COST[unitID][level]);
			return ret;
		}
	}
	
	/// <summary>
	/// Neither checks the cap nor spends anything; CanUpgradeUnit and SpendResources are separate
	/// calls. A missing unit is added at 1 and immediately becomes 2.
	/// </summary>
	public void UpgradeUnit(int unitID)
	{
		if(!unitUpgrade.ContainsKey(unitID))
		{
			unitUpgrade.Add(unitID, 1);
		}
		
		unitUpgrade[unitID]++;
	}
	
	//upgrade skill 1
	public bool IsSkill1Maxed(int unitID)
	{
		// The cap comes from the cost table of the unit's skill id, not the unit id, so units that
		// share a skill share a cap.
		if(unitSkill1Level.ContainsKey(unitID))
		{
			int id = ZenvonixData.UnitDictionary[unitID].Skill1;
			return unitSkill1Level[unitID] >= ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[id].Length;
		}
		else
		{
			return false;
		}
	}
	
	//upgrade skill 1
	public bool CanUpgradeSkill1(int unitID)
	{
		// A unit with no skill 1 entry reports true without any cost check.
		if(unitSkill1Level.ContainsKey(unitID))
		{
			if(IsSkill1Maxed(unitID))
			{
				return false;
			}
			
			return Resource.BiggerOrEqualThan(TotalResources, 
				ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[ZenvonixData.UnitDictionary[unitID].Skill1][unitSkill1Level[unitID]]);
		}
		else
		{
			//skill1 not in dictionary (therefore not exist) = can be upgraded for 1 time
			return true;
		}
	}
	
	//upgrade skill 1
	public int GetCurrentSkill1Level(int unitID)
	{
		if(unitSkill1Level.ContainsKey(unitID))
		{
			return unitSkill1Level[unitID];
		}
		else
		{
			return 1;
		}
	}
	
	//upgrade skill 1
	public bool UpgradeSkill1(int unitID)
	{
		// A missing unit starts at 1, so the first successful call leaves it at 2.
		if(!unitSkill1Level.ContainsKey(unitID))
		{
			unitSkill1Level.Add(unitID, 1);
		}
		
		if(!IsSkill1Maxed(unitID))
		{
			unitSkill1Level[unitID]++;
			return true;
		}
		
		return false;
	}
	
	public bool DowngradeSkill1(int unitID)
	{
		if(!unitSkill1Level.ContainsKey(unitID))
		{
			unitSkill1Level.Add(unitID, 1);
		}
		
		// Level 1 is the floor. Calling this for a unit without an entry adds it at 1 and returns
		// false.
		if(unitSkill1Level[unitID] > 1)
		{
			unitSkill1Level[unitID]--;
			return true;
		}
		
		return false;
	}
	
	//upgrade skill 2
	public bool IsSkill2Maxed(int unitID)
	{
		if(unitSkill2Level.ContainsKey(unitID))
		{
			int id = ZenvonixData.UnitDictionary[unitID].Skill2;
			return unitSkill2Level[unitID] >= ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[id].Length;
		}
		else
		{
			return false;
		}
	}
	
	//upgrade skill 2
	public bool CanUpgradeSkill2(int unitID)
	{
		if(unitSkill2Level.ContainsKey(unitID))
		{
			if(IsSkill2Maxed(unitID))
			{
				return false;
			}
			
			return Resource.BiggerOrEqualThan(TotalResources, 
			                                  ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[ZenvonixData.UnitDictionary[unitID].Skill2][unitSkill2Level[unitID]]);
		}
		else
		{
			// Without an entry, the upgrade is allowed only if the unit data defines a second
			// skill.
			return ZenvonixData.UnitDictionary[unitID].HasSkill2();
		}
	}
	
	//upgrade skill 2
	public int GetCurrentSkill2Level(int unitID)
	{
		if(unitSkill2Level.ContainsKey(unitID))
		{
			return unitSkill2Level[unitID];
		}
		else
		{
			return 1;
		}
	}
	
	//upgrade skill 2
	public bool UpgradeSkill2(int unitID)
	{
		if(!unitSkill2Level.ContainsKey(unitID))
		{
			unitSkill2Level.Add(unitID, 1);
		}
		
		if(!IsSkill2Maxed(unitID))
		{
			unitSkill2Level[unitID]++;
			return true;
		}
		
		return false;
	}
	
	public bool DowngradeSkill2(int unitID)
	{
		if(!unitSkill2Level.ContainsKey(unitID))
		{
			unitSkill2Level.Add(unitID, 1);
		}
		
		if(unitSkill2Level[unitID] > 1)
		{
			unitSkill2Level[unitID]--;
			return true;
		}
		
		return false;
	}
	
	public bool IsUnitUnlocked(int unitID)
	{
		// Missing ids count as locked.
		if(unlockedUnits.ContainsKey(unitID))
		{
			return unlockedUnits[unitID];
		}
		
		return false;
	}
	
	public void UnlockUnit(int unitID)
	{
		if(unlockedUnits.ContainsKey(unitID))
		{
			unlockedUnits[unitID] = true;
		}
		else
		{
			unlockedUnits.Add(unitID, true);
		}
	}

	public bool CanUnlockUnit(int unitID)
	{
		// Units with no crown requirement are always unlockable. With a requirement of 10, a crown
		// of 10 passes.
		if(ZenvonixConstants.UNLOCK_CROWN_REQUIREMENT.ContainsKey(unitID))
		{
			int value = ZenvonixConstants.UNLOCK_CROWN_REQUIREMENT[unitID];
			return value <= crown;
		}
		return true;
	}

	public List<int> GetUnlockedUnitID()
	{
		List<int> ids = new List<int>();
		foreach(KeyValuePair<int, bool> pair in unlockedUnits)
		{
			if(pair.Value)
			{
				ids.Add(pair.Key);
			}
		}

		return ids;
	}
	
	/// <summary>
	/// Goes through TotalResources so that ResourceChanged fires. It performs no balance check; the
	/// Can methods do that.
	/// </summary>
	public void SpendResources(Resource amount)
	{
		TotalResources -= amount;
	}
	
	public void UpgradeFortress(Fortress fort)
	{
		// The cost is read before LevelUp, so it is the price of the current level. Only the
		// capital's level changes the population cap.
		SpendResources(fort.GetLevelUpCost());
		fort.LevelUp();
		if(fort.IsCapital)
		{
			AdjustPopulation();
		}
	}
	
	public void RemoveUnit(Character unit)
	{
		units.Remove(unit);
		
		OnPopulationChanged();
	}
	
	/// <summary>
	/// Removes the first free unit with this id. PopulationChanged fires whether or not one was
	/// found.
	/// </summary>
	public void Expel(int unitID)
	{
		int index = -1;
		for(int i = 0; i < units.Count; i++)
		{
			if(units[i].ID == unitID)
			{
				index = i;
				break;
			}
		}
		
		if(index > -1)
		{
			units.RemoveAt(index);
		}
		
		OnPopulationChanged();
	}
	
	public bool CanExpel(int unitID)
	{
		//must have at least 1 free unit of this type
		return GetFreeUnitCount(unitID) > 0;
	}
	
	/// <summary>
	/// Detaches and returns the first free unit with this id, or null. No population event fires.
	/// </summary>
	public Character PickUnit(int id)
	{
		int index = -1;
		for(int i = 0; i < units.Count; i++)
		{
			if(units[i].ID == id)
			{
				index = i;
				break;
			}
		}
		
		if(index > -1)
		{
			Character returnUnit = units[index];
			units.RemoveAt(index);
			return returnUnit;
		}
		else
		{
			return null;
		}
	}
	
	public void AdjustPopulation()
	{
		// Without a capital, the cap stays as it was. The capital's Level indexes
		// CAPITAL_POPULATION directly.
		if(capital != null)
		{
			MaxPopulation = ZenvonixConstants.CAPITAL_POPULATION[capital.Level];
		}
	}
	
	public int GetTotalUnitCount(int unitID)
	{
		return GetFreeUnitCount(unitID) + GetAssignedUnitCount(unitID);
	}
	
	public int GetAssignedUnitCount(int unitID)
	{
		int count = 0;
		
		for(int i = 0; i < fortresses.Count; i++)
		{
			List<Character> fortChars = fortresses[i].Units;
			for(int j = 0; j < fortChars.Count; j++)
			{
				if(fortChars[j] != null && fortChars[j].ID == unitID)
				{
					count++;
				}
			}
		}
		
		return count;
	}
	
	public int GetFreeUnitCount(int unitID)
	{
		int count = 0;
		
		for(int i = 0; i < units.Count; i++)
		{
			if(units[i].ID == unitID)
			{
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Depth-first walk over owned neighbors; the Contains check stops cycles. The root is added
	/// only when it is reached back through a neighbor. A capital C with owned neighbor A adds A,
	/// then from A adds C, then stops because A is already listed. A capital with no owned neighbor
	/// leaves the list empty.
	/// </summary>
	private void GetConnectedNeighbor(Fortress root)
	{
		for(int i = 0; i < root.neighbors.Length; i++)
		{
			if(root.neighbors[i].IsOwnedBy(rulerID) && !connectedForts.Contains(root.neighbors[i]))
			{
				connectedForts.Add(root.neighbors[i]);
				
				GetConnectedNeighbor(root.neighbors[i]);
			}
		}
	}
	
	public void UpdateConnectedCastles()
	{
		connectedForts.Clear();
		// Requires a non-null capital. IsConnected reads this cache until the next call.
		GetConnectedNeighbor(capital);
	}
	
	public bool IsConnected(Fortress fort)
	{
		return connectedForts.Contains(fort);
	}
	
	/// <summary>
	/// An owned fortress counts as frontline if any neighbor belongs to someone else. The break
	/// stops after the first such neighbor.
	/// </summary>
	public List<Fortress> GetFrontlineFortress()
	{
		List<Fortress> frontlines = new List<Fortress>();
		
		for(int i = 0; i < fortresses.Count; i++)
		{
			Fortress self = fortresses[i];
			for(int j = 0; j < self.neighbors.Length; j++)
			{
				Fortress neighbor = self.neighbors[j];
				if(!neighbor.IsOwnedBy(rulerID))
				{
					if(!frontlines.Contains(self))
					{
						frontlines.Add(self);
					}
					break;
				}
			}
		}
		
		return frontlines;
	}
	
	/// <summary>
	/// Each foreign neighbor appears once, even when it borders several owned forts.
	/// </summary>
	public List<Fortress> GetAttackableFortress()
	{
		List<Fortress> attackables = new List<Fortress>();
		
		for(int i = 0; i < fortresses.Count; i++)
		{
			for(int j = 0; j < fortresses[i].neighbors.Length; j++)
			{
				Fortress neigh = fortresses[i].neighbors[j];
				if(!neigh.IsOwnedBy(rulerID))
				{
					if(!attackables.Contains(neigh))
					{
						attackables.Add(neigh);
					}
				}
			}
		}
		
		return attackables;
	}
	
	/// <summary>
	/// Gives the same result, written into the caller's list after clearing it, so one list can be
	/// reused across calls.
	/// </summary>
	public void GetAttackableFortress(ref List<Fortress> attackableForts)
	{
		attackableForts.Clear();
		for(int i = 0; i < fortresses.Count; i++)
		{
			for(int j = 0; j < fortresses[i].neighbors.Length; j++)
			{
				if(!fortresses[i].neighbors[j].IsOwnedBy(rulerID) && !attackableForts.Contains(fortresses[i].neighbors[j]))
				{
					attackableForts.Add(fortresses[i].neighbors[j]);
				}
			}
		}
	}

	/// <summary>
	/// Only sums the income of owned forts. Nothing is added to resources until AddResources.
	/// </summary>
	public Resource GetIncome()
	{
		Resource income = new Resource();
		
		for(int i = 0; i < Forts.Count; i++)
		{
			income += Forts[i].Income;
		}
		
		return income;
	}
	
	public void AddResources(Resource income)
	{
		TotalResources += income;
	}

	public void AddResourcesNoUpdate(Resource income)
	{
		// Adds straight to the field, so ResourceChanged does not fire.
		resource += income;
	}

	public bool HasFortressType(FORTRESS_TYPE type)
	{
		for(int i = 0; i < fortresses.Count; i++)
		{
			if(fortresses[i].type == type)
			{
				return true;
			}
		}

		return false;
	}
}
