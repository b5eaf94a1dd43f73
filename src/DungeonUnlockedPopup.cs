/*
 * Shows a popup by fading its panel in while all tweeners run through BeginTweener. It then yields
 * WaitTap, fades out while EndTweener runs, and deactivates itself a frame later.
 */
using UnityEngine;
using System.Collections;

public class DungeonUnlockedPopup : PopupNotifModule
{
    public AzureTweener[] tweeners;

    public override Coroutine Trigger()
    {
        panel.gameObject.SetActive(true);
        gameObject.SetActive(true);
        return StartCoroutine(StartTrigger());
    }
    private IEnumerator StartTrigger()
    {
        yield return StartCoroutine(StartShowing());
        yield return WaitTap();
        yield return StartCoroutine(StartHiding());
    }
    private IEnumerator StartShowing()
    {
        // Fade length comes from tweeners[0], so the array must not be empty.
        Coroutine fade = FadePanel(false, tweeners[0].Duration);
        Coroutine tween = BeginTweener(tweeners);

        yield return fade;
        yield return tween;
    }
    private IEnumerator StartHiding()
    {
        Coroutine fade = FadePanel(true, tweeners[0].Duration);
        Coroutine tween = EndTweener(tweeners);

        yield return fade;
        yield return tween;

        // Not yielded, so the Trigger coroutine finishes first; deactivation then waits one frame
        // and the end of that frame.
        StartCoroutine(HideNextFrame());
    }
    private IEnumerator HideNextFrame()
    {
        yield return null;
        yield return new WaitForEndOfFrame();

        gameObject.SetActive(false);
        panel.gameObject.SetActive(false);
    }
}
