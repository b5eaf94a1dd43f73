/*
 * Drives the two slide arrows outside quests. Start hides both arrows, subscribes to retreat,
 * waits 0.1 seconds and then for the battle text animation to finish. When not questing, it then
 * follows input state changes and starts MoveArrow. MoveArrow runs for the object's lifetime,
 * moving a shared time t back and forth between 0 and the first tweener's duration and feeding it
 * to every active tweener. OnDestroy undoes the subscriptions Start made, checked by the same
 * quest flag.
 */
using System;
using System.Collections;
using UnityEngine;

public class SlideArrowController : MonoBehaviour
{
	public UISprite arrowLeft;

	public UISprite arrowRight;

	public AzureTweener[] tweeners;

	private float t;

	private float dur = 0.5f;

	private bool isForward = true;

	private InGameInputController input;

	private bool isQuesting;

	private IEnumerator Start ()
	{
		this.dur = this.tweeners [0].Duration;
		this.isQuesting = Communicator.IsQuesting;
		this.arrowLeft.transform.parent.gameObject.SetActive (false);
		this.arrowRight.transform.parent.gameObject.SetActive (false);
		ConfirmRetreatController.Retreated += new Action (this.HandleRetreated);
		this.input = FindObjectOfType<InGameInputController> ();
		yield return new WaitForSeconds (0.1f);
		while (BattleMiddleTextAnimation.IsPlaying) {
			yield return null;
		}
		if (!this.isQuesting) {
			this.input.StateChanged += new Action<InGameInputController.STATE> (this.HandleStateChanged);
			base.StartCoroutine (this.MoveArrow ());
		}
		yield break;
	}

	private void OnDestroy ()
	{
		ConfirmRetreatController.Retreated -= new Action (this.HandleRetreated);
		base.StopAllCoroutines ();
		this.arrowLeft.transform.parent.gameObject.SetActive (false);
		this.arrowRight.transform.parent.gameObject.SetActive (false);
		if (!this.isQuesting) {
			this.input.StateChanged -= new Action<InGameInputController.STATE> (this.HandleStateChanged);
		}
	}

	private void HandleRetreated ()
	{
		this.arrowLeft.transform.parent.gameObject.SetActive (false);
		this.arrowRight.transform.parent.gameObject.SetActive (false);
	}

	private void HandleStateChanged (InGameInputController.STATE state)
	{
		// In PVP the arrows keep whatever visibility they already have.
		if (Communicator.IsPVP) {
			return;
		}
		// States not listed here leave the arrows unchanged.
		switch (state) {
		case InGameInputController.STATE.VIEW:
			this.arrowLeft.transform.parent.gameObject.SetActive (false);
			this.arrowRight.transform.parent.gameObject.SetActive (true);
			break;
		case InGameInputController.STATE.ORGANIZE:
		case InGameInputController.STATE.BATTLE:
			this.arrowLeft.transform.parent.gameObject.SetActive (false);
			this.arrowRight.transform.parent.gameObject.SetActive (false);
			break;
		case InGameInputController.STATE.VIEW_ENEMY:
			this.arrowLeft.transform.parent.gameObject.SetActive (true);
			this.arrowRight.transform.parent.gameObject.SetActive (false);
			break;
		case InGameInputController.STATE.NONE:
			this.arrowLeft.transform.parent.gameObject.SetActive (true);
			this.arrowRight.transform.parent.gameObject.SetActive (true);
			break;
		}
	}

	private IEnumerator MoveArrow ()
	{
		for (;;) {
			if (this.isForward) {
				this.t += Time.deltaTime;
				// With dur 0.5, t rises to 0.5, is clamped and turns back, then falls to 0 and
				// turns forward again, so the tweens ping-pong.
				if (this.t > this.dur) {
					this.t = this.dur;
					this.isForward = false;
				}
			} else {
				this.t -= Time.deltaTime;
				if (this.t < 0f) {
					this.t = 0f;
					this.isForward = true;
				}
			}
			int i = 0;
			while (i < this.tweeners.Length) {
				if (this.tweeners [i].gameObject.activeSelf) {
					this.tweeners [i].Interpolate (this.t);
				}
				i++;
			}
			yield return null;
		}
	}
}
