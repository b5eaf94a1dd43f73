/*
 * Slides a sub menu in or out as the input state changes. It uses a position tweener whose target
 * is chosen once in Start according to whether the match is PVP. The listed states slide the menu
 * out and all others slide it in. Both directions start AutoHide, which waits for the tween to
 * finish and then leaves the object active only if the last request was Show.
 */
using System;
using System.Collections;
using UnityEngine;

public class SubMenuController : MonoBehaviour
{
	public AzurePositionTweener tweener;

	public Transform showTransformDefault;

	public Transform showTransformPVP;

	private bool hide;

	private bool isAutoHiding;

	private void Start ()
	{
		this.tweener.targetPosition = ((!Communicator.IsPVP) ? this.showTransformDefault : this.showTransformPVP);
		InGameInputController.Instance.StateChanged += new Action<InGameInputController.STATE> (this.StateHandler);
		this.tweener.Reset ();
	}

	private void OnDestroy ()
	{
		InGameInputController.Instance.StateChanged -= new Action<InGameInputController.STATE> (this.StateHandler);
	}

	private void StateHandler (InGameInputController.STATE state)
	{
		switch (state) {
		case InGameInputController.STATE.ORGANIZE:
		case InGameInputController.STATE.CONFIRM:
		case InGameInputController.STATE.BATTLE:
		case InGameInputController.STATE.USING_ITEM:
		case InGameInputController.STATE.INVENTORY:
		case InGameInputController.STATE.VIEW:
		case InGameInputController.STATE.VIEW_ENEMY:
		case InGameInputController.STATE.TARGETING_SKILL:
		case InGameInputController.STATE.TARGETING_ITEM:
		case InGameInputController.STATE.RESULT:
			this.Hide ();
			break;
		default:
			this.Show ();
			break;
		}
	}

	private void Show ()
	{
		this.tweener.gameObject.SetActive (true);
		this.tweener.Tween ();
		this.hide = false;
		if (!this.isAutoHiding) {
			base.StartCoroutine (this.AutoHide ());
		}
	}

	private void Hide ()
	{
		// Hide does nothing while the menu is already inactive, so it never starts a reverse tween
		// from the hidden state.
		if (this.tweener.gameObject.activeSelf) {
			this.tweener.TweenBack ();
			this.hide = true;
			if (!this.isAutoHiding) {
				base.StartCoroutine (this.AutoHide ());
			}
		}
	}

	private IEnumerator AutoHide ()
	{
		this.isAutoHiding = true;
		while (this.tweener.IsTweening) {
			yield return null;
		}
		this.tweener.gameObject.SetActive (!this.hide);
		this.isAutoHiding = false;
		yield break;
	}
}
