/*
 * One inventory slot. Start looks up the item by ID and sets the sprites, and it finds the shared
 * input and inventory controllers, which are static and located once for all slots. UpdateAmount
 * sets the count label and whether the button takes clicks. A click enters item targeting unless
 * the inventory is still tweening.
 */
using UnityEngine;

public class InGameItemElement : MonoBehaviour {
	public int ID;
	public UILabel Amount;
	public UISprite Icon;

	private ItemData item;
	private UIButton button;
	private bool isInitialized;

	public static event System.Action Pressed;
	private static InGameInputController input;
	private static InGameInventoryController inventory;

	// Use this for initialization
	void Start () {
		// The guard is needed because EnableButton may call Start before Unity does, for example
		// when the inventory refreshes amounts first.
		if (!isInitialized) {
			item = ZenvonixData.ItemDictionary[ID];
			
			Icon.spriteName = item.Name;

			button = GetComponent<UIButton>();
			button.normalSprite = item.Name;
			
			if (!input) {
				input = FindObjectOfType<InGameInputController>();
			}
			if (!inventory) {
				inventory = FindObjectOfType<InGameInventoryController>();
			}
			isInitialized = true;
		}
	}

	public void UpdateAmount() {
		// A negative fortress index shows 99 and enables every item, whatever the stored counts.
		if (Communicator.FortressIndex < 0) {
			Amount.text = "99";
			EnableButton(true);
		} else if (Communicator.Items.ContainsKey(ID)) {
			int amount = Communicator.Items[ID];
			// The display is capped, so an amount of 150 shows "99", and a stored 0 disables the
			// button.
			Amount.text = amount < 100 ? amount.ToString() : "99";
			EnableButton(amount > 0 ? true : false);
		} else {
			Amount.text = "0";
			EnableButton(false);
		}
	}

	private void EnableButton(bool enable) {
		if (!isInitialized) {
			Start();
		}
		// Only the collider is toggled, and the color is reset to white, so a disabled slot does
		// not look dimmed.
		button.collider.enabled = enable;
		button.defaultColor = Color.white;
		button.UpdateColor(true);
	}

	void OnClick() {
		if (!inventory.IsTweening()) {
			input.EnterTargetingItem(item);
			if (Pressed != null) { Pressed(); }
		}
	}
}
