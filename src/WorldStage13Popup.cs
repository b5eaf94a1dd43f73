/*
 * Shows a popup whose visible label depends on how often the BOSS1 stage was won, sometimes
 * preceded by a stronghold intro. Trigger picks the label, makes the panel active but transparent
 * and starts StartTrigger, which shows the popup, waits for a tap and hides it. While
 * Data.LoadStronghold() returns false, StartShowing first runs the stronghold sequence, which
 * waits for the ok button, and then calls Data.SaveStronghold().
 */
using UnityEngine;
using System.Collections;

public class WorldStage13Popup : PopupNotifModule
{
	public GameObject centerStronghold;
	public AzureTweener strongholdTweener;
	public PopupButton ok;
	
	public GameObject center;
	public AzureTweener[] tweeners;
	public GameObject[] labels;

	// To override
	public override Coroutine Trigger()
	{
		AdjustLabel();

		panel.gameObject.SetActive(true);
		panel.alpha = 0f;
		gameObject.SetActive(true);
		return StartCoroutine(StartTrigger());
	}

	IEnumerator StartTriggerStronghold()
	{
		yield return StartCoroutine(StartShowingStronghold());
		yield return WaitOKButton(ok);
		yield return StartCoroutine(StartHidingStronghold());
	}

	IEnumerator StartShowingStronghold()
	{
		while(LoadingController.IsLoading)
			yield return null;
			
		// The fade starts before the tween so both run together; the tweener is waited on first
		// and the fade after it.
		Coroutine fade = FadePanel(false, strongholdTweener.Duration);
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		strongholdTweener.Reset();
		strongholdTweener.Tween();

		while(strongholdTweener.IsTweening)
			yield return null;

		yield return fade;
	}

	IEnumerator StartHidingStronghold()
	{
		AzureSoundManager2D.PlaySFX("SFX_PopupClose");
		// Only the stronghold tweener is reversed; the panel stays faded in for the main popup
		// that follows.
		strongholdTweener.TweenBack();
		
		while(strongholdTweener.IsTweening)
			yield return null;
	}

	void AdjustLabel()
	{
		int c = Data.GetVictoryCount(ZenvonixConstants.STAGES.BOSS1);
		// A win count of 0 or 1 selects label 0 or 1; from two wins on, any label may be picked.
		// An index outside labels turns every label off in ActivateLabel.
		ActivateLabel(c < 2 ? c : AzureRNG.PickRandomIndex(labels.Length));
	}

	void ActivateLabel(int index)
	{
		for(int i = 0; i < labels.Length; i++)
		{
			labels[i].SetActive(index == i);
		}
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
		center.SetActive(true);
		for(int i = 0; i < tweeners.Length; i++)
		{
			tweeners[i].Reset();
		}
		
		while(LoadingController.IsLoading)
			yield return null;

		// This except the First time only
		if(!Data.LoadStronghold())
		{
			centerStronghold.SetActive(true);
			yield return StartCoroutine(StartTriggerStronghold());
			centerStronghold.SetActive(false);
			Data.SaveStronghold();
		}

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

		// Started without waiting, so the Trigger coroutine finishes before the object and the
		// panel are deactivated.
		StartCoroutine(HideNextFrame());
	}

	IEnumerator HideNextFrame()
	{
		yield return null;
		yield return new WaitForEndOfFrame();
		// Will freeze at level 13 if above coroutine is not there
		gameObject.SetActive(false);
		panel.gameObject.SetActive(false);
	}
}
