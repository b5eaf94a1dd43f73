/*
 * Click handler for status-menu widgets. Each action calls the UnitStatusMenuController found in
 * Awake and plays a sound. The three tab actions open tabs 0, 1 and 2 in the order they are
 * declared. The confirm actions open the skill or unit upgrade prompt, close it, or perform
 * Upgrade. Unlike the unit menu button, it raises no event.
 */
using UnityEngine;

[AddComponentMenu("World/UnitStatusMenuButton")]
public class UnitStatusMenuButton : MonoBehaviour {
    public enum ACTION {
        TAB_SKILL1,
        TAB_SKILL2,
        TAB_EQUIPMENT,
        CONFIRM_SKILL,
        CONFIRM_UNIT,
        CONFIRM_CLOSE,
        CONFIRM_OK
    }

    public ACTION action;
    /// <summary>
    /// Static, so the first button to wake finds the controller and every later one reuses it.
    /// </summary>
    static UnitStatusMenuController controller;

	private void Awake() {
		if (!controller) controller = GameObject.FindObjectOfType<UnitStatusMenuController>();
	}

	void Start() { }

	void OnClick() {
        switch (action) {
            case ACTION.TAB_SKILL1:
                // Tab indices follow the enum order: TAB_SKILL1 opens 0, TAB_SKILL2 opens 1 and
                // TAB_EQUIPMENT opens 2.
                controller.ShowTab(0);
				AzureSoundManager2D.PlaySFX("SFX_TabStatus");
                break;
            case ACTION.TAB_SKILL2:
                controller.ShowTab(1);
				AzureSoundManager2D.PlaySFX("SFX_TabStatus");
                break;
            case ACTION.TAB_EQUIPMENT:
                controller.ShowTab(2);
				AzureSoundManager2D.PlaySFX("SFX_TabStatus");
                break;
            case ACTION.CONFIRM_SKILL:
                controller.ShowConfirmSkillUpgrade();
				AzureSoundManager2D.PlaySFX("REV3 pop up");
                break;
            case ACTION.CONFIRM_UNIT:
                controller.ShowConfirmUnitUpgrade();
				AzureSoundManager2D.PlaySFX("REV3 pop up");
                break;
            case ACTION.CONFIRM_CLOSE:
                controller.HideConfirmWindow();
				AzureSoundManager2D.PlaySFX("SFX_PopupClose");
                break;
            case ACTION.CONFIRM_OK:
                // Upgrade is called straight away; the sound plays after it returns.
                controller.Upgrade();
				AzureSoundManager2D.PlaySFX("SFX_LevelUpUnit");
                break;
        }
	}
}
