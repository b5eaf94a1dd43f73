/*
 * Runs a two-page stage popup. Trigger activates the panel, then StartTrigger waits for loading to
 * finish, fades in and tweens with texts[0], waits for a tap, swaps to texts[1], waits for another
 * tap, and fades out. Deactivation and the saved popup flag happen one frame later, after the
 * returned coroutine has already ended. Both phases read tweeners[0], so the tweeners array needs
 * at least one entry and texts needs at least two.
 */
using UnityEngine;
using System.Collections;

public class WorldStage5Popup : PopupNotifModule
{
    public GameObject center;
    public AzureTweener[] tweeners;
    public UILabel mainText;
    public UILabel[] texts;

    public override Coroutine Trigger()
    {
        // The panel starts fully transparent so the FadePanel in StartShowing fades it in from a
        // known alpha.
        panel.gameObject.SetActive(true);
        panel.alpha = 0.0f;
        gameObject.SetActive(true);
        return StartCoroutine(StartTrigger());
    }

    private IEnumerator StartTrigger()
    {
        center.gameObject.SetActive(true);

        yield return StartCoroutine(StartShowing());
        yield return WaitTap();

        AzureSoundManager2D.PlaySFX("SFX_Assign");
        yield return StartCoroutine(StartShowingText(1));
        yield return WaitTap();

        AzureSoundManager2D.PlaySFX("SFX_Assign");
        yield return StartCoroutine(StartHiding());
    }

    private IEnumerator StartShowing()
    {
        // Showing is held back until loading ends, so the fade and tweens are not spent behind a
        // loading screen.
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        // The fade, the tween and the first text run together; waiting on all means showing ends
        // when the slowest one finishes.
        var fade = FadePanel(false, tweeners[0].Duration);
        var tween = BeginTweener(tweeners);
        var text = StartCoroutine(StartShowingText(0));

        yield return fade;
        yield return tween;
        yield return text;
    }

    private IEnumerator StartShowingText(int index)
    {
        // Both pages go through mainText, so the second call replaces the first page rather than
        // adding to it.
        yield return SwapText(mainText, texts[index], 0.1f);
    }

    private IEnumerator StartHiding()
    {
        // Hiding reuses the first tweener's duration for the fade, the same value used when
        // showing.
        var fade = FadePanel(true, tweeners[0].Duration);
        var tween = EndTweener(tweeners);

        yield return fade;
        yield return tween;

        // This is started but not yielded, so a caller waiting on Trigger resumes before the
        // object is deactivated.
        StartCoroutine(HideNextFrame());
    }

    private IEnumerator HideNextFrame()
    {
        yield return null;
        yield return new WaitForEndOfFrame();

        gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        // The same last-stage index that WorldStagePopupController uses to pick this popup is
        // passed back to Data here.
        Data.SavePopupStage((ZenvonixConstants.STAGES)Data.GetLastStage());
    }
}
