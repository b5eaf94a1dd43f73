/*
 * Plays an opening sequence: a screen transition, a curve-driven fade of the panel in, a
 * one-second hold, a fade out, then the transition hides and the panel is deactivated. isAnimating
 * blocks a second Show until the end.
 */
using UnityEngine;
using System.Collections;

public class WorldOpeningController : MonoBehaviour {

	public bool IsAnimating {
		get { return isAnimating; }
	}
	bool isAnimating = false;

	public UIPanel panel;
	public AnimationCurve fadeCurve;
	public TransitionAnimator transition;

	void Start() {
	}

	public void Show() {
		if(isAnimating) return;

		StartCoroutine(StartShowing());
	}

	/// <summary>
	/// Skips the sequence by deactivating the panel only; transition and isAnimating are untouched.
	/// </summary>
	public void InstantHide() {
		panel.gameObject.SetActive(false);
	}

	IEnumerator StartShowing() {
		isAnimating = true;

		transition.Show();
		while(transition.IsAnimating) yield return null;

		yield return new WaitForSeconds(1);

		float t = 0;
		float dur = 1;
		while(t < dur) {
			t += Time.deltaTime;

			if(t > dur) t = dur;
			panel.alpha = fadeCurve.Evaluate(t / dur);

			yield return null;
		}

		yield return new WaitForSeconds(1);
		t = 0;
		while(t < dur) {
			t += Time.deltaTime;

			if(t > dur) t = dur;
			panel.alpha = fadeCurve.Evaluate(1 - t / dur);

			yield return null;
		}

		transition.Hide();
		while(transition.IsAnimating) yield return null;

		isAnimating = false;
		panel.gameObject.SetActive(false);
	}
}
