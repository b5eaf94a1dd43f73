/*
 * Fades and slides the credits panel in or out, and reports the Appreciator achievement after a
 * show finishes. Show activates the panel, tweens it from inAnchor and raises alpha. Hide tweens
 * back from outAnchor, lowers alpha, then deactivates the panel. isAnimating makes Show and Hide
 * ignore calls while either animation runs.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CreditsController : MonoBehaviour
{
    public UIPanel panel;
    public AzurePositionTweener tweener;
    public Transform inAnchor;
    public Transform outAnchor;

    bool isAnimating;

    // Use this for initialization
    void Start()
    {

    }

    public void Show()
    {
        if (!isAnimating) {
            StartCoroutine(StartShowing());
        }
    }

    public void Hide()
    {
        if (!isAnimating) {
            StartCoroutine(StartHiding());
        }
    }

    IEnumerator StartShowing()
    {
        isAnimating = true;

        panel.gameObject.SetActive(true);
        tweener.startPosition = inAnchor;
        tweener.Reset();
        tweener.Tween();

        float t = 0.0f;
        float dur = 0.3f;

        // t is clamped to dur so the last frame sets alpha to exactly 1. At 0.1 s per frame, alpha
        // goes 0.33, 0.67, 1.0 and never overshoots to something like 1.17.
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            panel.alpha = t / dur;
            yield return null;
        }

        while (tweener.IsTweening) {
            yield return null;
        }

        // check achievement
        if (!ZenvonixAchievement.IsCompleted(ZenvonixAchievement.Achievement.Appreciator)) {
            // report
            ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.Appreciator);
        }

        isAnimating = false;
    }

    IEnumerator StartHiding()
    {
        isAnimating = true;

        tweener.startPosition = outAnchor;
        tweener.TweenBack();

        float t = 0.0f;
        float dur = 0.3f;

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            panel.alpha = 1.0f - t / dur;
            yield return null;
        }

        while (tweener.IsTweening) {
            yield return null;
        }

        // Deactivation waits until both the fade and the position tween have ended.
        panel.gameObject.SetActive(false);

        isAnimating = false;
    }
}
