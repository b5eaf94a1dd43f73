// Stands in for the maker's AzureGrowShrink: pulses its transform's scale up and down while playing.
using System;
using UnityEngine;

public class AzureGrowShrink : MonoBehaviour
{
    public float amount = 0.1f;
    public float period = 1f;
    Vector3 baseScale;
    float t;
    bool playing;

    void Start() { if (!playing) Play(); }

    public void Play()
    {
        baseScale = transform.localScale;
        t = 0f;
        playing = true;
    }

    // Stops and leaves the transform at its unpulsed scale.
    public void Stop()
    {
        if (playing) transform.localScale = baseScale;
        playing = false;
    }

    void Update()
    {
        if (!playing) return;
        t += Time.deltaTime;
        transform.localScale = baseScale * (1f + amount * (float)Math.Sin(2 * Math.PI * t / period));
    }
}
