/*
 * Base for quest events: it holds the shared widgets and dialog arrays and provides coroutines
 * that fill the progress bar, fade widgets, swap label text and step through dialog lines waiting
 * for taps. Subclasses implement Trigger, CanBeTriggered and DoQuest and must set heroID before
 * any dialog is normalized.
 */
using UnityEngine;
using System.Collections;

public abstract class QuestEventModule : MonoBehaviour {

	public UIPanel panel;
	public const float fillBarSpeed = 1;

	public string[] PreDialog;
	public string[] SuccessDialog;
	public string[] FailedDialog;

	public UILabel dialog;

	public UI2DSprite sprite;
	public UI2DSprite icon;

	public UISprite progressBar;
	public UILabel result;

	public ParticleSystem successParticle;

	protected int heroID;

	public abstract Coroutine Trigger(int heroID);
	public abstract bool CanBeTriggered();
	public abstract void DoQuest(int heroID);

	void Start() {
	}

	protected Coroutine FillBar(float duration) {
		return StartCoroutine(StartFillingBar(duration));
	}

	/// <summary>
	/// fillAmount runs linearly from 0 to 1 over duration; with duration 0 or less the loop never
	/// runs and the bar keeps its value.
	/// </summary>
	IEnumerator StartFillingBar(float duration) {
		float t = 0;

		while(t < duration) {
			t += Time.deltaTime;

			if(t > duration) t = duration;
			progressBar.fillAmount = t / duration;

			yield return null;
		}
	}

	protected Coroutine ShowDialog(string[] dialogs) {
		return StartCoroutine(StartShowingDialog(dialogs, false));
	}

	protected Coroutine ShowDialog(string[] dialogs, bool showIcon) {
		return StartCoroutine(StartShowingDialog(dialogs, showIcon));
	}

	IEnumerator StartShowingDialog(string[] dialogs, bool showIcon) {
		if(dialogs.Length <= 0) yield break;

		// Each line fades the old text out and the new one in, optionally fades the icon in with
		// the last line, then waits for a press followed by a release.
		for(int i = 0; i < dialogs.Length; i++) {
			Coroutine showingIcon = null;
			if(showIcon && i == dialogs.Length - 1)
				showingIcon = FadeWidget(icon, false, 0.3f);

			string newText = NormalizeDialog(dialogs[i]);

			yield return SwapText(dialog, newText, 0.1f);
			yield return showingIcon;

			bool isTapped = false;

			while(true) {
				if(Input.GetMouseButtonDown(0)) {
					isTapped = true;

				} else if(Input.GetMouseButtonUp(0) && isTapped) {
					break;
				}

				yield return null;
			}

			AzureSoundManager2D.PlaySFX("SFX_Assign");
		}
	}

	protected string NormalizeDialog(string dialog) {
		// Turns literal backslash-n sequences into line breaks and replaces #H with the current
		// hero's unit name.
		string result = dialog.Replace("\\n", "\n");
		result = result.Replace("#H", ZenvonixData.UnitDictionary[heroID].Name);

		return result;
	}

	protected Coroutine SwapText(UILabel label, string newText, float duration) {
		return StartCoroutine(StartSwapText(label, newText, duration));
	}

	IEnumerator StartSwapText(UILabel label, string newText, float duration) {
		// Identical text skips both fades.
		if(label.text == newText) yield break;
		yield return FadeWidget(label, true, duration);

		label.text = newText;
		yield return FadeWidget(label, false, duration);
	}

	protected Coroutine FadeWidget(UIWidget widget, bool fade, float duration) {
		return StartCoroutine(StartFadingWidget(widget, fade, duration));
	}

	IEnumerator StartFadingWidget(UIWidget widget, bool fade, float duration) {
		float t = 0;
		// Clamping keeps the division finite; fade true goes from 1 to 0, false from 0 to 1, e.g.
		// duration 0.3 at t 0.1 gives 0.67 or 0.33.
		if(duration <= 0) duration = 0.001f;

		while(t < duration) {
			t += Time.deltaTime;
			if(t > duration) t = duration;

			widget.alpha = (fade) ? 1 - (t / duration) : t / duration;

			yield return null;
		}
	}
}
