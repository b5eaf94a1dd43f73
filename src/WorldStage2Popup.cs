/*
 * Shows a popup in two steps: parent1 with its tweeners until the ok button is pressed, then
 * parent2 with tweeners2, whose main label is passed each entry of texts through SwapText. Each
 * text waits for a tap. After the second tap, the panel fades out with tweeners2, the object is
 * deactivated and the last stage is recorded.
 */
using UnityEngine;
using System.Collections;

public class WorldStage2Popup : PopupNotifModule
{
	public GameObject parent1;
	public AzureTweener[] tweeners;
	public PopupButton ok;
	public GameObject parent2;
	public AzureTweener[] tweeners2;
	public UILabel mainText;
	public UILabel[] texts;

	// To override
	public override Coroutine Trigger()
	{
		panel.gameObject.SetActive(true);
		panel.alpha = 0f;
		gameObject.SetActive(true);
		// Both parents start hidden, so only parent1 appears when StartShowing activates it.
		parent1.gameObject.SetActive(false);
		parent2.gameObject.SetActive(false);
		return StartCoroutine(StartTrigger());
	}

	IEnumerator StartTrigger()
	{
		yield return StartCoroutine(StartShowing());
		yield return WaitOKButton(ok);
		yield return StartCoroutine(StartShowing2());
		yield return WaitTap();
		AzureSoundManager2D.PlaySFX("SFX_Assign");
		yield return StartCoroutine(StartShowingText(1));
		yield return WaitTap();
		AzureSoundManager2D.PlaySFX("SFX_Assign");
		yield return StartCoroutine(StartHiding());
	}

	IEnumerator StartShowing()
	{
		while(LoadingController.IsLoading)
			yield return null;

		parent1.gameObject.SetActive(true);
		Coroutine fade = FadePanel(false, tweeners[0].Duration);
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		Coroutine tween = BeginTweener(tweeners);
		
		yield return fade;
		yield return tween;
	}

	IEnumerator StartShowing2()
	{
		// parent1 is reversed completely before parent2 replaces it; parent2's tween and the swap
		// to texts[0] then run together.
		Coroutine tween = EndTweener(tweeners);
		yield return tween;
		
		parent1.gameObject.SetActive(false);
		parent2.gameObject.SetActive(true);
		Coroutine tween2 = BeginTweener(tweeners2);
		Coroutine swap = StartCoroutine(StartShowingText(0));
		
		yield return tween2;
		yield return swap;
	}

	IEnumerator StartShowingText(int index)
	{
		yield return SwapText(mainText, texts[index], 0.1f);
	}

	IEnumerator StartHiding()
	{
		// Hiding takes its length from tweeners2, the set belonging to the parent2 now shown.
		Coroutine fade = FadePanel(true, tweeners2[0].Duration);
		Coroutine tween = EndTweener(tweeners2);

		yield return fade;
		yield return tween;

		StartCoroutine(HideNextFrame());
	}

	IEnumerator HideNextFrame()
	{
		yield return null;
		yield return new WaitForEndOfFrame();
		// Will freeze at level 13 if above coroutine is not there
		gameObject.SetActive(false);
		panel.gameObject.SetActive(false);
		Data.SavePopupStage((ZenvonixConstants.STAGES)Data.GetLastStage());
	}
}
