using UnityEngine;
using System.Collections;

/// <summary>
/// Moves its object in world space over time: to any point, to the target, back to where it stood
/// when it woke, or shaking about its current place. Starting a move stops the running one.
/// </summary>
public class ObjectTweener : MonoBehaviour {
    public Transform target;
    public float duration = 0.3f;

    private Vector3 startPosition;
    private Vector3 shakeOrigin;
    private bool isTweening;

    public bool IsTweening {
        get { return isTweening; }
    }

    void Awake() {
        startPosition = transform.position;
    }

    public void Tween() {
        TweenTo(target.position, duration);
    }

    public void TweenToStart() {
        TweenTo(startPosition, duration);
    }

    public void TweenTo(Vector3 pos, float dur) {
        Begin(Move(pos, dur));
    }

    /// <summary>
    /// Swings count times along axis, range units each way, fading out over dur, then settles back.
    /// </summary>
    public void Shake(Vector3 axis, int count, float dur, float range) {
        Begin(Shaking(axis, count, dur, range));
    }

    /// <summary>
    /// true shakes sideways, false up and down.
    /// </summary>
    public void Shake(bool horizontal, int count, float dur, float range) {
        Shake(horizontal ? Vector3.right : new Vector3(0f, 1f, 0f), count, dur, range);
    }

    private void Begin(IEnumerator routine) {
        StopAllCoroutines();
        isTweening = false;
        StartCoroutine(routine);
    }

    private IEnumerator Move(Vector3 pos, float dur) {
        isTweening = true;
        Vector3 from = transform.position;
        float t = 0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            transform.position = Vector3.Lerp(from, pos, t / dur);
            yield return null;
        }
        transform.position = pos;
        isTweening = false;
    }

    private IEnumerator Shaking(Vector3 axis, int count, float dur, float range) {
        isTweening = true;
        shakeOrigin = transform.position;
        float t = 0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            float k = t / dur;
            transform.position = shakeOrigin + axis * (range * (1f - k) * Mathf.Sin(k * Mathf.Max(count, 1) * 2f * Mathf.PI));
            yield return null;
        }
        transform.position = shakeOrigin;
        isTweening = false;
    }
}
