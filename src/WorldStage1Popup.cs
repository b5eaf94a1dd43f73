/*
 * Shows a stage popup once loading ends, fading the panel in while its tweeners play, waits for a
 * tap, reverses the tweeners, then deactivates the popup and records the last stage through
 * Data.SavePopupStage.
 */
using UnityEngine;
using System.Collections;

public class WorldStage1Popup : PopupNotifModule
{
	public AzureTweener[] tweeners;

	// To override
	public override Coroutine Trigger()
	{
		panel.gameObject.SetActive(true);
		panel.alpha = 0f;
		gameObject.SetActive(true);
		return StartCoroutine(StartTrigger());
	}

	IEnumerator StartTrigger()
	{
		yield return StartCoroutine(StartShowing());
		yield return WaitTap();
		AzureSoundManager2D.PlaySFX("SFX_Assign");
		yield return StartCoroutine(StartHiding());
	}

	IEnumerator StartShowing()
	{
		while(LoadingController.IsLoading)
			yield return null;

		// The fade and the tween run together, and the fade length comes from tweeners[0], so the
		// array must not be empty.
		Coroutine fade = FadePanel(false, tweeners[0].Duration);
		AzureSoundManager2D.PlaySFX("SFX_ShowDialog");
		Coroutine tween = BeginTweener(tweeners);
		
		yield return fade;
		yield return tween;
	}

	IEnumerator StartHiding()
	{
		Coroutine fade = FadePanel(true, tweeners[0].Duration);
		Coroutine tween = EndTweener(tweeners);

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
		// The stage is recorded only after deactivation, one frame and one end of frame after the
		// hide finished.
		Data.SavePopupStage((ZenvonixConstants.STAGES)Data.GetLastStage());
	}
}
