// Stands in for NGUI's SpringPanel: springs an object's local position to a target over frames.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null) spring = go.AddComponent<SpringPanel>();
        spring.target = pos;
        spring.strength = strength;
        spring.enabled = true;
        return spring;
    }

    void Update()
    {
        // Only localPosition moves here; NGUI's SpringPanel also shifts the panel's clip offset to
        // match.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, Math.Min(1f, strength * Time.deltaTime));
        if ((transform.localPosition - target).sqrMagnitude > 0.01f) return;
        transform.localPosition = target;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}
