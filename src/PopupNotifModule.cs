using UnityEngine;
using System.Collections;

/// <summary>
/// Base for the popups shown over the menu and the world map. The fade, tween and wait helpers
/// all run as coroutines on this component.
/// </summary>
public abstract class PopupNotifModule : MonoBehaviour {

	public UIPanel panel;

	public abstract Coroutine Trigger();

	protected Coroutine FadePanel(bool fade, float duration) {
		return StartCoroutine(StartFading(panel, fade, duration));
	}

	protected Coroutine BeginTweener(AzureTweener[] tweeners) {
		for(int i = 0; i < tweeners.Length; i++) {
			tweeners[i].Reset();
			tweeners[i].Tween();
		}
		return StartCoroutine(WaitTweeners(tweeners));
	}

	protected Coroutine EndTweener(AzureTweener[] tweeners) {
		for(int i = 0; i < tweeners.Length; i++) {
			tweeners[i].TweenBack();
		}
		return StartCoroutine(WaitTweeners(tweeners));
	}

	IEnumerator WaitTweeners(AzureTweener[] tweeners) {
		for(int i = 0; i < tweeners.Length; i++) {
			while(tweeners[i].IsTweening) yield return null;
		}
	}

	/// <summary>
	/// Ends on a release that follows a press.
	/// </summary>
	protected Coroutine WaitTap() {
		return StartCoroutine(StartWaitingTap());
	}

	IEnumerator StartWaitingTap() {
		bool isTapped = false;

		while(true) {
			if(Input.GetMouseButtonDown(0)) {
				isTapped = true;
			} else if(Input.GetMouseButtonUp(0) && isTapped) {
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Only a press after this call counts.
	/// </summary>
	protected Coroutine WaitOKButton(PopupButton button) {
		button.IsPressed = false;
		return StartCoroutine(StartWaitingButton(button));
	}

	IEnumerator StartWaitingButton(PopupButton button) {
		while(!button.IsPressed) yield return null;
	}

	/// <summary>
	/// Fades label out, gives it the text of source, and fades it back in. Identical text skips both fades.
	/// </summary>
	protected Coroutine SwapText(UILabel label, UILabel source, float duration) {
		return StartCoroutine(StartSwapText(label, source.text, duration));
	}

	IEnumerator StartSwapText(UILabel label, string newText, float duration) {
		if(label.text == newText) yield break;
		yield return StartCoroutine(StartFading(label, true, duration));

		label.text = newText;
		yield return StartCoroutine(StartFading(label, false, duration));
	}

	protected IEnumerator StartFading(UIRect rect, bool fade, float duration) {
		float t = 0;
		if(duration <= 0) duration = 0.001f;

		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;

			// When fade is true, alpha goes from 1 to 0; when false, from 0 to 1.
			rect.alpha = (fade) ? 1 - (t / duration) : t / duration;

			yield return null;
		}
	}
}
