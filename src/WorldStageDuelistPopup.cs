/*
 * Shows a single duelist popup. It fades the panel in while one tweener plays, waits for the OK
 * button, then plays the tweener back while fading out and saves the duelist flag. A frame later
 * it deactivates itself, and it also deactivates the panel only if hidePanel was set. The panel's
 * alpha is always reset to 1.
 */
using UnityEngine;
using System.Collections;

public class WorldStageDuelistPopup : PopupNotifModule
{
    public AzureTweener duelistTweener;
    public PopupButton ok;

    /// <summary>
    /// The parameterless override always hides the panel at the end.
    /// </summary>
    public override Coroutine Trigger() { return Trigger(true); }
    public Coroutine Trigger(bool hidePanel)
    {
		panel.gameObject.SetActive(true);
        panel.alpha = 0.0f;
        gameObject.SetActive(true);
        return StartCoroutine(StartTriggerDuelist(hidePanel));
    }

    private IEnumerator StartTriggerDuelist(bool hidePanel)
    {
        yield return StartCoroutine(StartShowingDuelist());
        yield return WaitOKButton(ok);
        yield return StartCoroutine(StartHidingDuelist(hidePanel));
    }

    private IEnumerator StartShowingDuelist()
    {
		while( LoadingController.IsLoading ){
			yield return null;
		}

		// The fade is started before the tween and awaited after it, so the two run at the same
		// time.
		var fade = FadePanel(false, duelistTweener.Duration);

        AzureSoundManager2D.PlaySFX("REV3 pop up");
        duelistTweener.Reset();
        duelistTweener.Tween();
        // IsTweening is polled once per frame until the tweener stops.
        while (duelistTweener.IsTweening)
        {
            yield return null;
        }

		yield return fade;
    }

    private IEnumerator StartHidingDuelist(bool hidePanel)
    {
		var fade = FadePanel(true, duelistTweener.Duration);

        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        duelistTweener.TweenBack();
        while (duelistTweener.IsTweening)
        {
            yield return null;
        }

		yield return fade;

        // The duelist flag is saved only after the close fade finishes.
        Data.SaveDuelist();

        StartCoroutine(HideNextFrame(hidePanel));
    }

    private IEnumerator HideNextFrame(bool hidePanel)
    {
        yield return null;
        yield return new WaitForEndOfFrame();

        gameObject.SetActive(false);
        // With hidePanel false the panel stays active, with its alpha restored below.
        if (hidePanel)
        {
			panel.gameObject.SetActive(false);
        }
        // Trigger set alpha to 0 and the fades changed it, so it is set back to 1 whether or not
        // the panel was hidden.
        panel.alpha = 1.0f;
	}
}
