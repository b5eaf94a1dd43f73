/*
 * Shows the selected item's name, description, icon and owned amount while the player targets with
 * an item. Entering TARGETING_ITEM activates the panel, plays the tweens forward, starts a looping
 * glow and hides the inventory. Any other state calls Hide(false). AutoHide waits for the tween to
 * finish and then sets both the panel and the glow loop from shouldShow.
 */
using UnityEngine;
using System.Collections;

public class InGameItemDescriptionController : MonoBehaviour {
	public UILabel itemName;
	public UILabel itemDescription;
	public UILabel itemAmount;
	public UISprite itemSprite;

	public AzurePositionTweener[] tweeners;
	public UIPanel panel;

	private bool shouldShow;
	private bool isAutoHiding;

	private InGameInventoryController inventory;

	public UISprite glow;
	private bool isGlowing;

	// Use this for initialization
	void Start () {
		InGameInputController.Instance.ItemChanged += UpdateItemInfo;
		InGameInputController.Instance.StateChanged += StateHandler;

		// Used to close the inventory while this panel is up, and to reopen it through Hide(true).
		inventory = FindObjectOfType<InGameInventoryController>();

		panel.gameObject.SetActive(true);
		foreach (AzurePositionTweener tweener in tweeners) {
			tweener.Reset();
		}
		panel.gameObject.SetActive(false);
	}

	void OnDestroy() {
		InGameInputController.Instance.ItemChanged -= UpdateItemInfo;
		InGameInputController.Instance.StateChanged -= StateHandler;
	}

	private void UpdateItemInfo(ItemData item) {
		string capitalizedName = HolyEmpireHelper.Capitalize(item.Name);
		// The labels are rewritten only when the capitalized name differs, so a repeat event for
		// the same item keeps the amount shown earlier.
		if (itemName.text != capitalizedName) {
			itemName.text = capitalizedName;
			// Turns literal backslash-n pairs in the data text into real line breaks.
			itemDescription.text = item.Description.Replace("\\n", "\n");
			itemSprite.spriteName = item.Name;
			// An item the player does not own shows "0".
			if (Communicator.Items.ContainsKey(item.ID)) {
				itemAmount.text = Communicator.Items[item.ID].ToString();
			} else {
				itemAmount.text = "0";
			}
		}
	}

	private void StateHandler(InGameInputController.STATE state) {
		switch (state) {
		case InGameInputController.STATE.TARGETING_ITEM:
			panel.gameObject.SetActive(true);
			// Prevents a second glow loop from running while one is already active.
			if (!isGlowing) {
				StartCoroutine(StartGlowing());
			}
			foreach (AzurePositionTweener tweener in tweeners) {
				tweener.Tween();
			}
			shouldShow = true;
			inventory.Hide();
			break;
		default:
			Hide(false);
			break;
		}
	}

	public void Hide(bool showInventory) {
		if (!panel.gameObject.activeSelf) {
			return;
		}

		panel.gameObject.SetActive(true);

		foreach (AzurePositionTweener tweener in tweeners) {
			tweener.TweenBack();
		}

		shouldShow = false;

		if (!isAutoHiding) {
			StartCoroutine(AutoHide());
		}

		if (showInventory) {
			inventory.Show();
		}
	}

	private IEnumerator AutoHide() {
		isAutoHiding = true;
		while (tweeners[0].IsTweening) {
			yield return null;
		}
		// Waits one more frame after the tween stops before the final state is applied.
		yield return null;
		// A false value ends the StartGlowing loop after its current fade cycle completes.
		isGlowing = shouldShow;
		panel.gameObject.SetActive(shouldShow);
		isAutoHiding = false;
	}

	/// <summary>
	/// Fades the glow from 0 to 1 and back to 0 over two seconds each way. For example, with 0.5
	/// second frames the alpha goes 0.25, 0.5, 0.75, 1 and then back down. Each cycle ends with a
	/// random spin, and isGlowing is checked only between cycles.
	/// </summary>
	private IEnumerator StartGlowing() {
		isGlowing = true;
		float t = 0;
		float dur = 2;
		while (isGlowing) {
			while (t < dur) {
				t += Time.deltaTime;
				if (t > dur) { t = dur; }
				glow.alpha = t / dur;
				yield return null;
			}
			while (t > 0) {
				t -= Time.deltaTime;
				if (t < 0) { t = 0; }
				glow.alpha = t / dur;
				yield return null;
			}

			glow.transform.Rotate(0, 0, Random.Range(0f, 360f));
		}
	}
}
