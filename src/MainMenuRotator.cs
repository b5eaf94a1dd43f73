/*
 * Rotates this object about Z by a value t that drags change, with limits chosen from the screen
 * aspect ratio in Start. Adjust clamps t to the x range of the limits, while Bounce animates t
 * back into the narrower y range after a drag.
 */
using UnityEngine;
using System.Collections;

public class MainMenuRotator : MonoBehaviour
{
    public Vector2 MinRotationWide = new Vector2(-12, -10);
    public Vector2 MaxRotationWide = new Vector2(12, 10);

    public Vector2 MinRotationIphone = new Vector2(-12, -10);
    public Vector2 MaxRotationIphone = new Vector2(12, 10);

    public Vector2 MinRotationIpad = new Vector2(-12, -10);
    public Vector2 MaxRotationIpad = new Vector2(12, 10);

    public float multiplier = 1f;

    private Vector3 MaxRotation;
    private Vector3 MinRotation;

    public float t;

    void Start()
    {
        Application.targetFrameRate = 60;

        float ratio = (float)Screen.width / (float)Screen.height;

        // Aspect ratio examples: 1920x1080 (1.78) picks the Wide limits, 960x640 (1.5) the Iphone
        // ones and 1024x768 (1.33) the Ipad ones. Below 1.3 no limits are set and both stay zero,
        // so Adjust holds t at 0.
        if (ratio >= 1.775f)
        {
            MaxRotation = MaxRotationWide;
            MinRotation = MinRotationWide;
        }
        else if (ratio >= 1.475f)
        {
            MaxRotation = MaxRotationIphone;
            MinRotation = MinRotationIphone;
        }
        else if (ratio >= 1.3f)
        {
            MaxRotation = MaxRotationIpad;
            MinRotation = MinRotationIpad;
        }
    }

    public float T
    {
        set
        {
            t = value;
            Adjust();
        }
    }

    public void AdjustT(Vector3 delta)
    {
        StopAllCoroutines();
        // A drag across the whole screen width adds 40; for example, 480 pixels on a
        // 1920-pixel-wide screen adds 10. Any running bounce is stopped first so the drag takes
        // over.
        t += delta.x / Screen.width * 40f;
        Adjust();
    }

    // Bounce back animation
    public void Bounce()
    {
        if (t >= MaxRotation.y || t <= MinRotation.y)
        {
            StartCoroutine(BounceBack());
        }
    }
    // Adjust function, limit as well
    private void Adjust()
    {
        if (t > MaxRotation.x)
        {
            t = MaxRotation.x;
        }
        else if (t < MinRotation.x)
        {
            t = MinRotation.x;
        }

        // The rotation is rebuilt from identity, so the angle is t times multiplier rather than
        // being added to the previous rotation.
        transform.rotation = Quaternion.identity;
        Vector3 roration = new Vector3(0, 0, t * multiplier);
        transform.Rotate(roration);
    }

    private IEnumerator BounceBack()
    {
        float targetT = 0;
        float currT = t;

        // With the default limits, a t of 11.5 moves back to 10 over 0.2 seconds, linearly from
        // its value when the bounce starts.
        if (t <= MinRotation.y)
        {
            targetT = MinRotation.y;
        }
        else if (t >= MaxRotation.y)
        {
            targetT = MaxRotation.y;
        }

        float duration = 0.2f;
        float time = 0f;

        while (time < duration)
        {
            time+= Time.deltaTime;
            if (time > duration)
            {
                time = duration;
            }

            t = currT + (targetT - currT) * time / duration;
            Adjust();
            yield return null;
        }
    }

    private IEnumerator Auto()
    {
        // Sweeps the angle over 12 seconds from the y of MinRotation to the y of MaxRotation; t
        // itself is not updated during the sweep.
        t = MinRotation.y;
        float time = 0f;
        float target = 12f;

        while (time < target)
        {
            time += Time.deltaTime;
            if (time > target)
            {
                time = target;
            }

            Vector2 del = Vector2.Lerp(MinRotation, MaxRotation, time / target);
            transform.rotation = Quaternion.identity;

            Vector3 angles = new Vector3(0, 0, del.y * multiplier);

            transform.Rotate(angles);

            yield return null;
        }
    }
}
