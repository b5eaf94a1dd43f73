/*
 * Shows a new-mode unlock banner in the same three steps: fade in with tween, sound and trail,
 * then wait for a full mouse press and release, then tween back and fade out. Once the panel is
 * hidden, the PVP unlock is saved through Data, so the save happens only after the player has
 * dismissed the banner.
 */
using UnityEngine;
using System.Collections;

public class NewModeNotifController : MonoBehaviour {

	public UIPanel panel;
	public AzureTweener tweener;
	public UISprite notif;

	public UISprite trailSprite;
	public AzureTweener trail;

	private void Start() {
	}

	public IEnumerator StartTrigger() {
		yield return StartCoroutine(StartShowing());
		yield return StartCoroutine(ReadInput());
		yield return StartCoroutine(StartHiding());
	}

	private IEnumerator AnimateTrail() {
		trail.Tween();
		float t = 0;
		// The trail fades from alpha 1 to 0 over the trail tween's duration; the loop after it
		// waits until the tween itself reports it has finished.
		float dur = trail.duration;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			trailSprite.alpha = 1 - t / dur;
			yield return null;
		}
		while (trail.IsTweening) {
			yield return null;
		}
	}

	private IEnumerator StartShowing() {
		float t = 0;
		float dur = 0.3f;
		// The banner's object stays inactive during the 0.3 s panel fade and is shown when its
		// tween starts.
		tweener.gameObject.SetActive(false);
		tweener.Reset();
		trail.Reset();
		panel.gameObject.SetActive(true);

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}

		tweener.gameObject.SetActive(true);
		tweener.Tween();
		AzureSoundManager2D.PlaySFX("SFX_Unlocked");

		t = 0;
		dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			notif.alpha = t / dur;
			yield return null;
		}

		yield return StartCoroutine(AnimateTrail());
	}

	private IEnumerator StartHiding() {
		float t = 0;
		float dur = tweener.Duration;
		tweener.TweenBack();

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = 1 - t / dur;
			yield return null;
		}
		panel.gameObject.SetActive(false);
		// This line runs only after the full fade-out; if the coroutine is stopped before then,
		// the unlock is not saved.
		Data.SavePVPUnlock();
	}

	/// <summary>
	/// Requires a press and then a release; a release with no earlier press seen by this loop does
	/// not end the wait.
	/// </summary>
	private IEnumerator ReadInput() {
		bool isTapped = false;
		while (true) {
			if (Input.GetMouseButtonDown(0)) {
				isTapped = true;
			} else if (isTapped) {
				if (Input.GetMouseButtonUp(0)) {
					yield break;
				}
			}
			yield return null;
		}
	}

}
