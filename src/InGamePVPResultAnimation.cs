/*
 * Plays the PVP result overlay and the medal gain through a single scene instance. Awake stores
 * that instance and enables the component only in PVP. Play turns on the panel and runs the full
 * sequence. The bar fades in, the result fades in, the medal label counts from 0 to the gain, and
 * after a second the result and bar fade out together. IsPlaying stays true for the whole
 * sequence.
 */
using UnityEngine;
using System.Collections;

public class InGamePVPResultAnimation : MonoBehaviour {
	public UIPanel panel;
	private bool isPlaying;
	/// <summary>
	/// Reads the instance stored in Awake, so it needs Awake to have run.
	/// </summary>
	public static bool IsPlaying { get { return instance.isPlaying; } }

	public AzureTweener barTweener;
	public UISprite bar;

	public AzureScaleTweener tweener;
	public UIWidget resultRoot;

	public UILabel medalLabel;
	public UILabel medalGainLabel;

	private static InGamePVPResultAnimation instance;

	#region Unity Callbacks
	void Awake() {
		instance = this;
		enabled = Communicator.IsPVP;
	}

	void Start () {
	}
	#endregion

	public static void Play(bool win) {
		instance.panel.gameObject.SetActive(true);
		instance.StartCoroutine(instance.StartPlaying(win));
	}

	private IEnumerator StartPlaying(bool win) {
		instance.isPlaying = true;

		int gained = 0;

		// Rival power 1 gives 10 for a win and 3 for a loss, 0 gives 7 and 2, and -1 gives 5 and
		// 1. Any other value leaves the gain at 0, which shows as "+0".
		switch (Data.LoadRivalPower()) {
		case 1: // HIGHER
			gained = win ? 10 : 3;
			break;
		case 0: // SLIGHT : SLIGHT
			gained = win ? 7 : 2;
			break;
		case -1: // LOWER
			gained = win ? 5 : 1;
			break;
		}
		barTweener.Reset();
		tweener.Reset();

		resultRoot.alpha = 0;
		medalGainLabel.alpha = 0;
		medalGainLabel.text = "+" + gained;
		medalLabel.text = "0";

		yield return StartCoroutine(ShowBar());

		yield return StartCoroutine(ShowResult(true));

		yield return StartCoroutine(AnimateResult(gained));

		yield return new WaitForSeconds(1);

		// This call is not awaited, so the result fades out while HideBar runs. The panel turns
		// off when the bar finishes.
		StartCoroutine(ShowResult(false));
		yield return StartCoroutine(HideBar());
		instance.isPlaying = false;
		instance.panel.gameObject.SetActive(false);
	}

	private IEnumerator AnimateResult(int gainedMedal) {
		yield return StartCoroutine(FadeLabel(medalGainLabel, true, 0.1f));

		yield return new WaitForSeconds(0.25f);
		AzureSoundManager2D.PlaySFX("SFX_VictoryScore3");
		yield return StartCoroutine(ChangeText(medalLabel, gainedMedal.ToString()));

		yield return new WaitForSeconds(0.25f);
		yield return StartCoroutine(FadeLabel(medalGainLabel, false, 0.1f));
	}

	/// <summary>
	/// Linear fade over dur seconds. For example, with dur 0.1 and 0.05 second frames the alpha
	/// goes 0.5 and then 1 when showing. The clamp makes the last frame hit the end value exactly.
	/// </summary>
	private IEnumerator FadeLabel(UILabel label, bool show, float dur) {
		float t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			label.alpha = show ? t / dur : 1 - (t / dur);
			yield return null;
		}
	}

	private IEnumerator ScaleLabel(UILabel label, bool bigger, float dur) {
		Vector3 target = new Vector3(1.2f, 1.2f, 1);
		Vector3 start = Vector3.one;
		float t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			label.transform.localScale = Vector3.Lerp(start, target, bigger ? t / dur : 1 - (t / dur));
			yield return null;
		}
	}

	/// <summary>
	/// Grows and fades the label out together, swaps the text, then shrinks and fades it back in.
	/// Each half takes 0.1 seconds.
	/// </summary>
	private IEnumerator ChangeText(UILabel label, string newText) {
		float dur = 0.1f;
		StartCoroutine(ScaleLabel(label, true, dur));
		yield return StartCoroutine(FadeLabel(label, false, dur));
		label.text = newText;
		StartCoroutine(ScaleLabel(label, false, dur));
		yield return StartCoroutine(FadeLabel(label, true, dur));
	}

	private IEnumerator ShowResult(bool show) {
		if (show) {
			tweener.Tween();
		} else {
			tweener.TweenBack();
		}
		float t = 0;
		float dur = tweener.Duration;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			// The fade lasts as long as the scale tween, so the alpha and the scale finish
			// together.
			resultRoot.alpha = show ? t / dur : 1 - (t / dur);
			yield return null;
		}
	}

	private IEnumerator ShowBar() {
		barTweener.Tween();
		float t = 0;
		float dur = barTweener.Duration;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			// The bar peaks at 0.78 alpha instead of fully opaque. HideBar fades it from that same
			// level.
			bar.alpha = t / dur * 0.78f;
			yield return null;
		}
	}

	private IEnumerator HideBar() {
		barTweener.TweenBack();
		float t = 0;
		float dur = barTweener.Duration;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			bar.alpha = (1 - (t / dur)) * 0.78f;
			yield return null;
		}
	}
}
