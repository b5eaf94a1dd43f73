// Stands in for the maker's AzureTweener: a component that interpolates a value over frames, forward or back.
// Not abstract, so the engine can fill an AzureTweener field with a blank one that only keeps time.
using System;
using UnityEngine;

public class AzureTweener : MonoBehaviour
{
    public float duration = 0.5f;
    public AnimationCurve curve;
    float t;
    int direction;

    public float Duration { get { return duration; } set { duration = value; } }
    // Time into the tween, 0..Duration.
    public float CurrentT { get { return t; } }
    public bool IsTweening { get { return direction != 0; } }

    public void Reset() { direction = 0; Interpolate(0f); }

    public void Tween() { direction = 1; }

    public void TweenBack() { direction = -1; }

    public void Finish() { direction = 0; Interpolate(duration); }

    public void Interpolate(float time)
    {
        t = Math.Clamp(time, 0f, Math.Max(duration, 0f));
        float k = duration > 0f ? t / duration : 1f;
        Apply(curve != null ? curve.Evaluate(k) : k);
    }

    // Sets the tweened value for k (0 = start, 1 = target); the base tweens nothing.
    protected virtual void Apply(float k) { }

    void Update()
    {
        if (direction == 0) return;
        Interpolate(t + direction * Time.deltaTime);
        if (direction > 0 ? t >= duration : t <= 0f) direction = 0;
    }
}
