/*
 * Shows a stage popup after loading, waits for the ok button, fades out with a close sound and,
 * once deactivated, records the last stage through Data.SavePopupStage.
 */
using UnityEngine;
using System.Collections;

public class WorldStage3Popup : PopupNotifModule
{
	public AzureTweener[] tweeners;
	public PopupButton ok;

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
		yield return WaitOKButton(ok);
		yield return StartCoroutine(StartHiding());
	}

	IEnumerator StartShowing()
	{
		while(LoadingController.IsLoading)
			yield return null;

		// The fade and the tween run side by side; the fade length comes from tweeners[0], so at
		// least one tweener is needed.
		Coroutine fade = FadePanel(false, tweeners[0].Duration);
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		Coroutine tween = BeginTweener(tweeners);
		
		yield return fade;
		yield return tween;
	}

	IEnumerator StartHiding()
	{
		Coroutine fade = FadePanel(true, tweeners[0].Duration);
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		Coroutine tween = EndTweener(tweeners);

		yield return fade;
		yield return tween;

		// Not waited on, so StartTrigger ends before the object, the panel and the saved stage
		// change.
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
