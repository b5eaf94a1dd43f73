// Stands in for NGUI's TweenScale: scales an object to a target over a duration.
using System;
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration;
    float t;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = go.GetComponent<TweenScale>();
        if (tween == null) tween = go.AddComponent<TweenScale>();
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.duration = duration;
        tween.t = 0f;
        tween.enabled = duration > 0f;
        if (duration <= 0f) go.transform.localScale = scale;
        return tween;
    }

    void Update()
    {
        t += Time.deltaTime;
        float k = Math.Min(1f, t / duration);
        // Scale moves linearly here; NGUI's tweener shapes the factor with its animation curve.
        transform.localScale = Vector3.Lerp(from, to, k);
        if (k >= 1f) enabled = false;
    }
}
