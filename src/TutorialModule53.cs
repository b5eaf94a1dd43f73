/*
 * Teaches a rightward swipe. StartShowing activates root and starts two coroutines that both stop
 * once isShown is cleared. TweenPointer repeats the pointer animation, and EnableInput watches for
 * the swipe. A release at least a quarter of the screen width to the right of the press switches
 * the input controller to VIEW, raises the finished event, plays a sound and waits on Hide.
 * StartHiding only deactivates root and clears isShown, so the finished event comes from
 * EnableInput.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule53 : TutorialModule 
{
    public GameObject root;
    public UISprite pointer;
    public AzureTweener pointerTweener;

    bool isShown;
    InGameInputController input;

    public TutorialModule53 () {}

    protected override IEnumerator StartShowing()
    {
        input = FindObjectOfType<InGameInputController>();

        root.SetActive(true);
        isShown = true;
        StartCoroutine(EnableInput());
        StartCoroutine(TweenPointer());

        yield return null;
    }

    protected override IEnumerator StartHiding()
    {
        root.SetActive(false);
        isShown = false;

        if (isShown)
            yield return null;
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }

    /// <summary>
    /// Each cycle plays the tweener over its Duration, fades the pointer alpha from 1 to 0 over 0.3
    /// seconds, then pauses for 0.3 seconds. Every inner loop checks isShown, so after the step is
    /// hidden the cycle ends within the same frame.
    /// </summary>
    IEnumerator TweenPointer()
    {
        while (isShown)
        {
            float t = 0f;
            float dur = pointerTweener.Duration;
            pointer.alpha = 1f;
            // Resetting at the top of each cycle restarts the tween from its start, and alpha is
            // back at 1 after the previous fade.
            pointerTweener.Reset();

            while (t < dur)
            {
                if (isShown == false)
                    break;

                t += Time.deltaTime;

                // Clamping makes the last step land exactly on dur, so the tween finishes on its
                // final pose.
                if (t > dur)
                    t = dur;

                pointerTweener.Interpolate(t);
                yield return null;
            }

            t = 0f;
            dur = 0.3f;

            while (t < dur)
            {
                if (isShown == false)
                    break;

                t += Time.deltaTime;

                if (t > dur)
                    t = dur;

                // For example, t at 0.15 of 0.3 gives alpha 0.5, and the clamped last step gives
                // exactly 0.
                pointer.alpha = 1f - (t / dur);

                yield return null;
            }

            float wait = 0f;
            float waitDur = 0.3f;

            while (wait < waitDur)
            {
                wait += Time.deltaTime;

                if (isShown == false)
                    break;

                yield return null;
            }
        }
    }

    IEnumerator EnableInput()
    {
        bool pressed = false;
        Vector3 lastMousePos = Vector3.zero;

        while (isShown)
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
                // The press position is stored so the release can be measured against it.
                lastMousePos = Input.mousePosition;
            }
            else if (pressed && Input.GetMouseButtonUp(0))
            {
                float deltaX = Input.mousePosition.x - lastMousePos.x;
                // On a 1080-pixel-wide screen the threshold is 270. A move of 300 to the right
                // ends the step, while 200 or any leftward move does not.
                bool isSwiped = Mathf.Abs(deltaX) >= Screen.width * 0.25f;

                if (isSwiped && deltaX > 0f)
                {
                    input.ChangeState(InGameInputController.STATE.VIEW);
                    ThrowFinishedEvent();

                    AzureSoundManager2D.PlaySFX("SFX_Swipe");

                    yield return Hide();
                }
            }

            yield return null;
        }
    }
}
