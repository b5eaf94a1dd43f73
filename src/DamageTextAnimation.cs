/*
 * Plays a floating text, one at a time: the text fades in while position and scale tween from
 * startTransform to endTransform. It then holds for half a second, tweens back after the start
 * points are swapped to endTransform2, fades out, and finally deactivates its object.
 */
using UnityEngine;
using System.Collections;

public class DamageTextAnimation : MonoBehaviour {
    public AzurePositionTweener posTweener;
    public AzureScaleTweener scaleTweener;
    public tk2dTextMesh text;
    public Transform startTransform;
    public Transform endTransform;
    public Transform endTransform2;
    public AnimationCurve curve1;
    public AnimationCurve curve2;

    private bool isPlaying;

    public bool IsPlaying {
        get {
            return this.isPlaying;
        }
    }

	void Start () {
	}

    public void Show(string texts)
    {
        // Calls made while an animation runs are dropped, not queued.
        if (!isPlaying)
        {
            gameObject.SetActive(true);
            StartCoroutine(StartShowing(texts));
        }
    }

    IEnumerator StartShowing(string texts)
    {
        isPlaying = true;
        text.text = texts;

        Color startColor = new Color(1, 1, 1, 0);
        posTweener.startPosition = startTransform;
        posTweener.targetPosition = endTransform;
        posTweener.curve = curve1;

        scaleTweener.startScale = startTransform;
        scaleTweener.targetScale = endTransform;
        scaleTweener.curve = curve1;
        posTweener.Tween();
        scaleTweener.Tween();

        float t = 0;
        // The tweener's duration is read once and used for both fades; with a 0.4 second duration,
        // alpha is 0.25 after 0.1 seconds.
        float duration = posTweener.Duration;

        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration) t = duration;
            startColor.a = t / duration;
            text.color = startColor;
            yield return null;
        }

        // The fade can end before the tween does, so the hold waits for the position tween to
        // finish.
        while (posTweener.IsTweening)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        posTweener.startPosition = endTransform2;
        posTweener.curve = curve2;

        scaleTweener.startScale = endTransform2;
        scaleTweener.curve = curve1;
        posTweener.TweenBack();
        scaleTweener.TweenBack();

        t = 0f;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration) t = duration;
            startColor.a = 1 - t / duration;
            text.color = startColor;
            yield return null;
        }

        gameObject.SetActive(false);
        isPlaying = false;
    }
}
