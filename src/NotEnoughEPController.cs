/*
 * Opens a panel when GuildQuestController raises NotEnoughEPTriggered and closes it on a
 * close-button press, fading the panel alpha over 0.3 s alongside the tweener.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Notify the player to earn more EP for Guild Quests
/// </summary>
public class NotEnoughEPController : MonoBehaviour
{
    public UIPanel panel;

    public AzureTweener tweener;

    /// <summary>
    /// Set for the whole of either animation, including the wait for the tweener; Show and Hide
    /// calls made meanwhile are dropped, not queued.
    /// </summary>
    bool isAnimating = false;

    void Start()
    {
        NotEnoughCloseButton.ButtonPressed += HandleButtonPressed;
       
        GuildQuestController.NotEnoughEPTriggered += HandleNotEnoughEPTriggered;
    }

    void OnDestroy()
    {
        NotEnoughCloseButton.ButtonPressed -= HandleButtonPressed;

        GuildQuestController.NotEnoughEPTriggered -= HandleNotEnoughEPTriggered;
    }

    void HandleButtonPressed()
    {
        Hide();
    }

    void HandleNotEnoughEPTriggered()
    {
        Show();
    }

    void Show()
    {
        if (!isAnimating)
        {
            StartCoroutine(StartShowing());
        }
    }

    void Hide()
    {
        if (!isAnimating)
        {
            StartCoroutine(StartHiding());
        }
    }

    IEnumerator StartShowing()
    {
        // Activated before the fade so the alpha changes show from the first frame.
        panel.gameObject.SetActive(true);

        isAnimating = true;

        float t = 0f;
        float dur = 0.3f;

        // Reset before tweening in so each opening starts from the tweener's start state.
        tweener.Reset();

        tweener.Tween();

        while (t < dur)
        {
            t += Time.deltaTime;

            if (t > dur)
                t = dur;

            panel.alpha = t / dur;

            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        isAnimating = false;
    }

    IEnumerator StartHiding()
    {
        isAnimating = true;

        float t = 0f;
        float dur = 0.3f;

        tweener.TweenBack();

        while (t < dur)
        {
            t += Time.deltaTime;

            if (t > dur)
                t = dur;

            panel.alpha = 1f - (t / dur);

            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        isAnimating = false;
        // Deactivated only after both the fade and the tweener have finished.
        panel.gameObject.SetActive(false);
    }


}
