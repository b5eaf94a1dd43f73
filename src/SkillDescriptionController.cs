/*
 * Shows the selected skill's name, icon, description and cost while the player targets with a
 * skill. Entering TARGETING_SKILL slides the panel in with an open sound. Any other state slides
 * an active panel out and starts one AutoHide, which applies shouldShow a frame after the first
 * tweener stops. SkillHandler fills the labels whenever the selected skill changes.
 */
using UnityEngine;
using System.Collections;

public class SkillDescriptionController : MonoBehaviour {
	public AzurePositionTweener[] tweeners;
	public UILabel skillName;
	public UILabel skillDescription;
	public UILabel skillCost;
	public UILabel skillCostLabel;
	public UISprite skillIcon;
	public UISprite skillFrame;
	public Color HPColor;
	public Color APColor;

	public UIPanel panel;

	private bool shouldShow;
	private bool isAutoHiding;

	// Use this for initialization
	void Start () {
		InGameInputController.Instance.StateChanged += StateHandler;
		InGameInputController.Instance.SkillChanged += SkillHandler;
		
		panel.gameObject.SetActive(true);
		foreach (AzurePositionTweener tweener in tweeners) {
			tweener.Reset();
		}
		panel.gameObject.SetActive(false);
	}

	void OnDestroy() {
		InGameInputController.Instance.StateChanged -= StateHandler;
		InGameInputController.Instance.SkillChanged -= SkillHandler;
	}

	private void StateHandler(InGameInputController.STATE state) {
		if (state == InGameInputController.STATE.TARGETING_SKILL) {
			panel.gameObject.SetActive(true);
			AzureSoundManager2D.PlaySFX("SFX_InventoryOpen");
			foreach (AzurePositionTweener tweener in tweeners) {
				tweener.Tween();
			}
			shouldShow = true;
		} else {
			// An already hidden panel returns early, so no close sound plays for states that
			// follow other states.
			if (!panel.gameObject.activeSelf) {
				return;
			}

			panel.gameObject.SetActive(true);
			AzureSoundManager2D.PlaySFX("SFX_InventoryClose");
			foreach (AzurePositionTweener tweener in tweeners) {
				tweener.TweenBack();
			}

			shouldShow = false;

			if (!isAutoHiding) {
				StartCoroutine(AutoHide());
			}
		}
	}

	private void SkillHandler(SkillData skill, int level) {
		skillName.text = HolyEmpireHelper.Capitalize(skill.Name);
		// The level is passed minus one, so level 1 becomes 0.
		skillDescription.text = ZenvonixData.DecryptSkillDescription(skill, level - 1);
		int cost = skill.APCost;
		// HP cost is used only when the AP cost is zero or less and the skill is not
		// percentage-based. For example, AP 0 with HP 20 shows "HP COST" 20 in the HP color, while
		// AP 0 with the percentage flag shows "AP COST" 0.
		bool isHP = cost <= 0 && !skill.isHPPercentage;
		if (isHP) { cost = skill.HPCost; }
		skillCostLabel.text = isHP ? "HP COST" : "AP COST";
		skillCostLabel.color = isHP ? HPColor : APColor;
		skillFrame.color = isHP ? HPColor : APColor;
		skillCost.text = cost.ToString();
		skillIcon.spriteName = skill.Name;
	}

	private IEnumerator AutoHide() {
		isAutoHiding = true;
		while (tweeners[0].IsTweening) {
			yield return null;
		}
		// One extra frame passes after the tween before the panel is set active or inactive.
		yield return null;
		panel.gameObject.SetActive(shouldShow);
		isAutoHiding = false;
	}
}
