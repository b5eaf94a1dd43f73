/*
 * Plays a sound and fades a panel in along with its tween, waits for a full tap, plays a closing
 * sound, then fades the panel out. Show returns the coroutine, so a caller can yield on it until
 * the panel has been dismissed.
 */
using UnityEngine;
using System.Collections;

public class ShopFusionHelpController : MonoBehaviour {

	public UIPanel panel;
	public AzureTweener tweener;

	private void Start () {
	
	}
	
	public Coroutine Show () {
		return StartCoroutine(Trigger());
	}
	

	private IEnumerator Trigger () {
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		yield return StartCoroutine(Fade(false));
		yield return StartCoroutine(WaitTap());
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		yield return StartCoroutine(Fade(true));
	}

	private IEnumerator Fade (bool fade) {
		panel.gameObject.SetActive(true);

		// Reset runs only before showing, so the show tween always starts from its beginning,
		// while the hide plays back from wherever the tween is.
		if (!fade) 	tweener.Reset();
		if (fade)	tweener.TweenBack();
		else		tweener.Tween();
		
		float t 		= 0;
		float duration 	= tweener.Duration;
		while (t < duration) {
			t += Time.deltaTime;
			if (t > duration) t = duration;
			panel.alpha = fade ? (1 - t / duration) : (t / duration);
			yield return null;
		}

		// The panel stays active after a show and is deactivated after a hide.
		panel.gameObject.SetActive(!fade);
	}

	/// <summary>
	/// A release counts only after a press seen during this wait. A button already held down when
	/// the wait starts therefore does not dismiss the panel when it is let go.
	/// </summary>
	private IEnumerator WaitTap () {
		bool isTapped = false;
		while (true) {
			if (Input.GetMouseButtonDown(0)) {
				isTapped = true;
			} else if (isTapped && Input.GetMouseButtonUp(0)) {
				break;
			}

			yield return null;
		}
	}
}
