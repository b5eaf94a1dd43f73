/*
 * Runs a two-step info popup as one coroutine. It shows the panel with fade, tweens and the first
 * text, yields WaitTap, swaps to the second text, yields WaitTap again, then hides and calls
 * Data.SaveDungeonInfo.
 */
using UnityEngine;
using System.Collections;

public class DungeonInfoPopup : PopupNotifModule
{
    public AzureTweener[] tweeners;

    public UILabel mainText;
    public UILabel[] texts;

    public override Coroutine Trigger()
    {
        // Both objects are activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        panel.gameObject.SetActive(true);
        gameObject.SetActive(true);
        return StartCoroutine(StartTrigger());
    }
    private IEnumerator StartTrigger()
    {
        yield return StartCoroutine(StartShowing());
        yield return WaitTap();
        yield return StartCoroutine(StartShowingText(1));
        yield return WaitTap();
        yield return StartCoroutine(StartHiding());
    }
    private IEnumerator StartShowing()
    {
        // The fade reuses tweeners[0].Duration so it runs as long as the tweens, which means at
        // least one tweener must be assigned.
        Coroutine fade = FadePanel(false, tweeners[0].Duration);
        Coroutine tween = BeginTweener(tweeners);
        Coroutine text = StartCoroutine(StartShowingText(0));

        yield return fade;
        yield return tween;
        yield return text;
    }
    private IEnumerator StartShowingText(int index)
    {
        // texts needs at least two labels, since StartTrigger shows index 0 and then index 1.
        yield return SwapText(mainText, texts[index], 0.1f);
    }
    private IEnumerator StartHiding()
    {
        Coroutine fade = FadePanel(true, tweeners[0].Duration);
        Coroutine tween = EndTweener(tweeners);

        yield return fade;
        yield return tween;

        // Started rather than yielded, so the Trigger coroutine completes before the objects are
        // deactivated a frame later.
        StartCoroutine(HideNextFrame());
    }
    private IEnumerator HideNextFrame()
    {
        yield return null;
        yield return new WaitForEndOfFrame();

        gameObject.SetActive(false);
        panel.gameObject.SetActive(false);

        Data.SaveDungeonInfo();
    }
}
