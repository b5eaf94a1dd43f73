/*
 * Slides the in-game inventory panel in and out with a set of position tweeners. Show refreshes
 * every item's amount and plays the tweens forward. Hide plays them back and starts one AutoHide
 * coroutine, which deactivates the panel when the first tweener stops. Hide runs when input
 * returns to NONE, when an item is used and when the character changes. The shouldShow flag
 * decides the panel's final state, so a Show during a hide leaves the panel visible.
 */
using UnityEngine;
using System.Collections;

public class InGameInventoryController : MonoBehaviour {
	public AzurePositionTweener[] tweeners;
	
	public UIPanel panel;
	public UIScrollView scroll;

	public InGameItemElement[] items;

	private bool shouldShow;
	private bool isAutoHiding;

	// For going back to none state when an item is used.
	private InGameInputController inputController;

	// Use this for initialization
	void Start () {
		inputController = FindObjectOfType<InGameInputController>();

		// These subscriptions stay in place until OnDestroy removes the same three handlers.
		InGameInputController.Instance.ItemUsed += ItemUsedHandler;
		InGameInputController.Instance.CharacterChanged += CharacterHandler;
		
		InGameInputController.Instance.StateChanged += HandleStateChanged;

		// Each tweener is reset while the panel is active, and then the panel is hidden, so the
		// inventory starts closed at its tween start.
		panel.gameObject.SetActive(true);
		foreach (AzurePositionTweener tweener in tweeners) {
			tweener.Reset();
		}
		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes the handlers subscribed in Start, so none stays on the
	/// input controller after this object is destroyed.
	/// </summary>
	void OnDestroy() {
		InGameInputController.Instance.ItemUsed -= ItemUsedHandler;
		InGameInputController.Instance.CharacterChanged -= CharacterHandler;
		InGameInputController.Instance.StateChanged -= HandleStateChanged;
	}

	private void HandleStateChanged(InGameInputController.STATE state) {
		switch (state) {
		case InGameInputController.STATE.NONE:
			Hide();
			break;
		}
	}

	private void CharacterHandler(InGameCharacter character) {
		Hide();
	}

	private void ItemUsedHandler(int isUsed) {
		Hide();
	}

	public bool IsTweening() {
		// Only the first tweener is checked, so it stands for the whole group.
		return tweeners[0].IsTweening;
	}

	public void Show() {
		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX("SFX_InventoryOpen");

		shouldShow = true;

		scroll.ResetPosition();

		foreach (InGameItemElement item in items) {
			item.UpdateAmount();
		}
		foreach (AzurePositionTweener tw in tweeners) {
			tw.Tween();
		}
	}

	public void Hide() {
		// An inactive panel is already closed, so there is nothing to play back and no sound to
		// play.
		if (!panel.gameObject.activeSelf) {
			return;
		}

		panel.gameObject.SetActive(true);

		shouldShow = false;
		foreach (AzurePositionTweener tw in tweeners) {
			tw.TweenBack();
		}

		// The flag keeps a repeated Hide from starting a second AutoHide while one is still
		// waiting.
		if (!isAutoHiding) {
			StartCoroutine(AutoHide());
		}
	}

	public void SetToNoneState() {
		inputController.ChangeState(InGameInputController.STATE.NONE);
	}

	/// <summary>
	/// The close sound plays once per AutoHide run, not once per Hide call.
	/// </summary>
	private IEnumerator AutoHide() {
		isAutoHiding = true;
		AzureSoundManager2D.PlaySFX("SFX_InventoryClose");
		while (tweeners[0].IsTweening) {
			yield return null;
		}
		isAutoHiding = false;
		// shouldShow is read only after the tween stops, so a Show during the hide keeps the panel
		// active.
		panel.gameObject.SetActive(shouldShow);
	}
}
