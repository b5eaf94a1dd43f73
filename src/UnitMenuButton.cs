/*
 * Click handler for unit-menu widgets. OnClick dispatches on action to the UnitMenuController
 * found in Awake, plays a sound for the expel steps, and then raises the static Pressed event.
 * Expelling takes two clicks: UNIT_EXPEL stores the row in static lastUnit and opens the window,
 * and UNIT_EXPEL_OK later expels that stored row, so the confirm button needs no unitItem of its
 * own.
 */
using System;
using UnityEngine;

[AddComponentMenu("World/UnitMenuButton")]
public class UnitMenuButton : MonoBehaviour {
	public enum ACTION {
		UNIT_UNLOCK = 2,
		UNIT_BUY = 3,
		UNIT_EXPEL = 4,
		UNIT_INFO = 5,
        UNIT_EXPEL_CANCEL = 6,
        UNIT_EXPEL_OK = 7,
		UNIT_REVIVE = 8
	}

	public ACTION action;
	public static event Action<ACTION> Pressed;
	/// <summary>
	/// Static, so it is looked up once and shared by every button.
	/// </summary>
	static UnitMenuController controller;

	public UnitItem unitItem;
	static UnitItem lastUnit;

	private void Awake() {
		if (!controller) controller = GameObject.FindObjectOfType<UnitMenuController>();
	}

	void Start() { }

	void OnClick() {
		switch (action) {
			case ACTION.UNIT_UNLOCK:
				controller.UnlockUnit(unitItem);
				break;
			case ACTION.UNIT_BUY:
				controller.BuyUnit(unitItem);
				break;
			case ACTION.UNIT_EXPEL:
				lastUnit = unitItem;
				controller.ShowExpelWindow();
				AzureSoundManager2D.PlaySFX("REV3 pop up");
				break;
            case ACTION.UNIT_EXPEL_CANCEL:
                controller.HideExpelWindow();
				AzureSoundManager2D.PlaySFX("SFX_PopupClose");
                break;
            case ACTION.UNIT_EXPEL_OK:
                controller.Expel(lastUnit);
				AzureSoundManager2D.PlaySFX("SFX_DismissUnit");
                break;
			case ACTION.UNIT_INFO:
				controller.UpdateInfo(unitItem.UnitID);
				break;
			case ACTION.UNIT_REVIVE:
				controller.Revive(unitItem);
				break;
		}
		// Raised after the controller call, with the action that was handled.
		if (Pressed != null) Pressed(action);
	}
}
