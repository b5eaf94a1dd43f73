using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The target card of an invasion. The selection stays on the player's fort, where the march
/// starts; the target is WorldController.TargetFortress. Its attack button (AssignUnitButton
/// ASSIGN_ATTACKER) opens ArrangeUnitController and shows only for an attackable enemy neighbour.
/// </summary>
[AddComponentMenu("World/EnemyInfoController")]
public class EnemyInfoController : WorldManager {
	/* class variables */
	public UIPanel panel;
	public AzureTweener tweener;
	public UILabel castleName;
	public UILabel levelLabel;
	public UILabel unitLabel;
	public UISprite[] sprites;
	public GameObject attackButton;
	
	private static EnemyInfoController instance;
	
	protected override void Awake() {
		base.Awake();
		instance = this;
	}
	
	protected override void Start() {
		AssignUnitButton.ButtonPressed += HandleAssignButton;
		WorldController.Instance.StateChanged += HandleStateChanged;
	}
	
	private void OnDestroy() {
		AssignUnitButton.ButtonPressed -= HandleAssignButton;
		WorldController.Instance.StateChanged -= HandleStateChanged;
	}
	
	public static void ShowEnemies(Fortress fort) {
		instance.Show(fort);
	}
	
	/// <summary>
	/// Units are named only for a scouted fort; otherwise the card gives their number.
	/// </summary>
	private void Show(Fortress fort) {
		castleName.text = HolyEmpireHelper.Capitalize(fort.CastleName);
		levelLabel.text = "LEVEL " + fort.Level;
		List<Character> units = fort.Units;
		int count = 0;
		for (int i = 0; i < sprites.Length; i++) {
			bool shown = fort.IsScouted && i < units.Count && units[i] != null;
			sprites[i].gameObject.SetActive(shown);
			if (shown) sprites[i].spriteName = units[i].PortraitName;
		}
		for (int i = 0; i < units.Count; i++) {
			if (units[i] != null) count++;
		}
		unitLabel.text = count.ToString();
		
		Fortress from = world.SelectedFortress;
		attackButton.SetActive(from != null && world.CanAttackFortress(fort) && from.GetEnemyNeighbors().Contains(fort));
		
		panel.gameObject.SetActive(true);
		tweener.Reset();
		tweener.Tween();
		AzureSoundManager2D.PlaySFX("REV3 pop up");
	}
	
	private void Hide() {
		if (panel.gameObject.activeSelf) {
			StartCoroutine(StartHiding());
		}
	}
	
	private IEnumerator StartHiding() {
		tweener.TweenBack();
		while (tweener.IsTweening) yield return null;
		panel.gameObject.SetActive(false);
	}
	
	private void HandleAssignButton(AssignUnitButton.ACTION action) {
		if (action == AssignUnitButton.ACTION.ASSIGN_ATTACKER) {
			Hide();
		}
	}
	
	private void HandleStateChanged(WorldController.STATE state) {
		if (state != WorldController.STATE.INVADE) {
			Hide();
		}
	}
}
