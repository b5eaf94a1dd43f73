/*
 * Shows targeting hints in battle. In TARGETING it places hit-rate markers on the selected
 * character's valid attack targets. In TARGETING_SKILL it plays an area animation chosen by the
 * current skill's target code and marks the enemies reached. Each character, skill or state event
 * stores the new selection, target code or state and redraws from scratch, while an item change
 * only hides the hints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TargetArrowShower : MonoBehaviour
{
	public HitRateShower[] hitRates;

	private InGameCharacter selectedChar;

	private int targetID;

	private InGameInputController.STATE currentState;

	private SkillTargetAnimationController skillTarget;

	private List<BattlePosition> positions;

	private void Start ()
	{
		this.skillTarget = FindObjectOfType<SkillTargetAnimationController> ();
		BattlePosition[] array = FindObjectsOfType<BattlePosition> ();
		this.positions = new List<BattlePosition> (array);
		InGameInputController.Instance.StateChanged += new Action<InGameInputController.STATE> (this.StateHandler);
		InGameInputController.Instance.CharacterChanged += new Action<InGameCharacter> (this.HandleCharacterChanged);
		InGameInputController.Instance.SkillChanged += new Action<SkillData, int> (this.HandleSkillChanged);
		InGameInputController.Instance.ItemChanged += new Action<ItemData> (this.HandleItemChanged);
	}

	private void OnDestroy ()
	{
		InGameInputController.Instance.StateChanged -= new Action<InGameInputController.STATE> (this.StateHandler);
		InGameInputController.Instance.CharacterChanged -= new Action<InGameCharacter> (this.HandleCharacterChanged);
		InGameInputController.Instance.SkillChanged -= new Action<SkillData, int> (this.HandleSkillChanged);
		InGameInputController.Instance.ItemChanged -= new Action<ItemData> (this.HandleItemChanged);
	}

	private void HandleCharacterChanged (InGameCharacter chara)
	{
		this.selectedChar = chara;
		this.ShowTargetAndHitRate ();
	}

	private void HandleSkillChanged (SkillData data, int skillIndex)
	{
		// The target code is read from the first effect of the skill's first level row, the same
		// one SkillResult.TargetID uses.
		this.UpdateTarget (data.Effects [0] [0].Target);
		this.ShowTargetAndHitRate ();
	}

	private void HandleItemChanged (ItemData data)
	{
		this.Hide ();
	}

	private void UpdateTarget (int targetID)
	{
		this.targetID = targetID;
	}

	private void StateHandler (InGameInputController.STATE state)
	{
		this.currentState = state;
		this.ShowTargetAndHitRate ();
	}

	private void Hide ()
	{
		this.skillTarget.Hide ();
		for (int i = 0; i < this.hitRates.Length; i++) {
			this.hitRates [i].gameObject.SetActive (false);
		}
	}

	private void ShowHitRates (List<InGameCharacter> targets)
	{
		if (targets == null) {
			return;
		}
		// Marker i shows target i. Markers beyond the list, or on missing or dead targets, are
		// turned off, and targets beyond the marker count get no marker.
		for (int i = 0; i < this.hitRates.Length; i++) {
			if (i >= targets.Count) {
				this.hitRates [i].gameObject.SetActive (false);
			} else if (targets [i].IsExist && !targets [i].IsDead) {
				this.hitRates [i].UpdateHitRate (targets [i].Position);
				this.hitRates [i].gameObject.SetActive (true);
			} else {
				this.hitRates [i].gameObject.SetActive (false);
			}
		}
	}

	private void ShowTargetAndHitRate ()
	{
		// Previous hints are always cleared first; states other than the two below show nothing.
		this.Hide ();
		switch (this.currentState) {
		case InGameInputController.STATE.TARGETING:
			if (this.selectedChar != null) {
				this.ShowHitRates (this.selectedChar.GetValidAttackTarget ());
			}
			break;
		case InGameInputController.STATE.TARGETING_SKILL:
			this.ShowSpecialArrow ();
			break;
		}
	}

	private List<InGameCharacter> GetSkillTargets (int targetID)
	{
		List<InGameCharacter> list = new List<InGameCharacter> ();
		switch (targetID) {
		// The area codes mark all living enemies not in reserve positions, so the row and column
		// codes also mark this full set.
		case 4:
		case 5:
		case 7:
		case 8:
		{
			BattlePosition[] array = (from p in this.positions
			where p.Character.isEnemy && !p.Character.IsDead && p.range != BattlePosition.RANGE.RESERVE
			select p).ToArray<BattlePosition> ();
			for (int i = 0; i < array.Length; i++) {
				list.Add (array [i].Character);
			}
			break;
		}
		case 3:
			if (this.selectedChar != null) {
				return this.selectedChar.GetValidAttackTarget ();
			}
			break;
		}
		return list;
	}

	private void ShowSpecialArrow ()
	{
		this.Hide ();
		List<InGameCharacter> skillTargets = this.GetSkillTargets (this.targetID);
		// Code 2 shows the allies animation without markers, and code 3 shows markers with no area
		// animation. Codes not listed show nothing.
		switch (this.targetID) {
		case 2:
			this.skillTarget.Show (SkillTargetAnimationController.TARGET.ALLIES);
			break;
		case 4:
		case 7:
			this.skillTarget.Show (SkillTargetAnimationController.TARGET.ENEMIES);
			if (skillTargets != null) {
				this.ShowHitRates (skillTargets);
			}
			break;
		case 5:
			this.skillTarget.Show (SkillTargetAnimationController.TARGET.ROW);
			if (skillTargets != null) {
				this.ShowHitRates (skillTargets);
			}
			break;
		case 8:
			this.skillTarget.Show (SkillTargetAnimationController.TARGET.COLUMN);
			if (skillTargets != null) {
				this.ShowHitRates (skillTargets);
			}
			break;
		case 3:
			if (this.selectedChar != null) {
				this.ShowHitRates (skillTargets);
			}
			break;
		}
	}
}
