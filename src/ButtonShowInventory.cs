/*
 * Controls the inventory button and its remaining item uses. The remaining count arrives through
 * the ItemUsed event, and at zero or below the button shows its overlays and a limit tooltip.
 * Clicking deselects the character, enters the INVENTORY state, shows the inventory and raises the
 * static Pressed event.
 */
using UnityEngine;

public class ButtonShowInventory : MonoBehaviour {
	private InGameInventoryController inventory;

	public UISprite disabler;
    public UISprite restriction;
    public UILabel usesLeft;

	private UIButton button;
    private InGameInputController input;
	private bool used;

    public static event System.Action Pressed;

	// Use this for initialization
	void Start () {
        input = FindObjectOfType<InGameInputController>();
        inventory = FindObjectOfType<InGameInventoryController>();
		button = GetComponent<UIButton>();

        // Starting cap is 5 in dungeons and otherwise, and 0 in PVP, so PVP starts locked.
        int cap = 0;
        if (Communicator.IsDungeon) {
            cap = 5;
        }
        else if (Communicator.IsPVP) {
            cap = 0;
        }
        else {
            cap = 5;
        }

        ItemUsedHandler(cap);

        InGameInputController.Instance.ItemUsed += ItemUsedHandler;
	}

    private void OnDestroy() {
        InGameInputController.Instance.ItemUsed -= ItemUsedHandler;
    }

    private void ItemUsedHandler(int left) {
        // Zero or negative remaining uses mark the button used and show both overlays.
        used = (left <= 0);
        usesLeft.text = left.ToString();
        disabler.gameObject.SetActive(used);
        restriction.gameObject.SetActive(used);
    }

    private void OnPress(bool pressed) {
        // Tooltips appear only once the limit is reached.
        if (!used) {
            return;
        }

        if (pressed) {
            InGameInfoController.Show(button, HolyEmpireHelper.Capitalize("Item usage limit reached"));
        }
        else {
            InGameInfoController.Hide();
        }
    }
	
	void OnClick () {
        if (used) {
            return;
        }

        input.UnselectCharacter();

        input.ChangeState(InGameInputController.STATE.INVENTORY);
        inventory.Show();


        if (Pressed != null) {
            Pressed();
        }
	}
}
