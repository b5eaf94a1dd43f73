using UnityEngine;
using System.Collections;

/// <summary>
/// Screen cover used between the world map's cards: Show fades it in, Hide fades it out and
/// switches it off. IsAnimating holds while a fade runs.
/// </summary>
public class TransitionAnimator : MonoBehaviour {
	/* class variables */
	public UIWidget cover;
	public float duration = 0.5f;
	
	private bool isAnimating;
	public bool IsAnimating { get { return isAnimating; } }
	
	public void Show() {
		StopAllCoroutines();
		StartCoroutine(Fade(true));
	}
	
	public void Hide() {
		StopAllCoroutines();
		StartCoroutine(Fade(false));
	}
	
	private IEnumerator Fade(bool show) {
		isAnimating = true;
		cover.gameObject.SetActive(true);
		float t = 0f;
		while (t < duration) {
			t += Time.deltaTime;
			if (t > duration) t = duration;
			cover.alpha = show ? t / duration : 1f - t / duration;
			yield return null;
		}
		cover.gameObject.SetActive(show);
		isAnimating = false;
	}
}
