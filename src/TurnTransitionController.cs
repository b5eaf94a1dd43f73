/*
 * Plays a turn banner in five steps. The panel fades in over 0.3 s, then the text tweens from
 * anchor1 to anchor2 and holds for 0.5 s. Next it tweens on to anchor3, and finally the panel
 * fades out and is deactivated. Show returns the Coroutine so callers can yield on the whole
 * sequence. IsAnimating stays true until the final fade ends, and the label and its shadow both
 * show the same text.
 */
using UnityEngine;
using System.Collections;

public class TurnTransitionController : MonoBehaviour {
    public UIPanel panel;
    public UILabel label;
    public UILabel shadow;
    public AzurePositionTweener tweener;

    public Transform anchor1;
    public Transform anchor2;
    public Transform anchor3;

    private bool isAnimating;

    public bool IsAnimating { get { return isAnimating; } }

    private void Start () {

    }

    public Coroutine Show (string text) {
        return StartCoroutine(StartShowing(text));
    }

    private IEnumerator StartShowing (string text) {
        isAnimating = true;

        panel.gameObject.SetActive(true);
        label.text = text;
        shadow.text = text;

        float t = 0f;
        float dur = 0.3f;

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            panel.alpha = t / dur;
            yield return null;
        }

        tweener.startPosition = anchor1;
        tweener.targetPosition = anchor2;
        tweener.Reset();
        tweener.Tween();

        while (tweener.IsTweening) yield return null;

        yield return new WaitForSeconds(0.5f);

        tweener.startPosition = anchor2;
        tweener.targetPosition = anchor3;
        tweener.Reset();
        tweener.Tween();

        while (tweener.IsTweening) yield return null;

        t = 0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            panel.alpha = 1f - t / dur;
            yield return null;
        }

        panel.gameObject.SetActive(false);

        isAnimating = false;
    }
}
