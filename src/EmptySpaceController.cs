/*
 * Fades a set of tk2d sprites in while the shared input controller is in the ORGANIZE state, and
 * out when it leaves it. StateHandler, subscribed in Start, calls Show or Hide. Show restarts the
 * ShowAll coroutine, which fades in over half a second, pulses while isGlowing holds, then fades
 * out. Hide only clears isGlowing, so the running coroutine does the fade-out.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class EmptySpaceController : MonoBehaviour 
{
    public tk2dSprite[] emptySpaces;

    /// <summary>
    /// Keeps the pulse loop in ShowAll running; clearing it sends the coroutine on to its fade-out.
    /// </summary>
    bool isGlowing = false;
    /// <summary>
    /// Guards StateHandler so repeated state events neither restart the show nor re-hide.
    /// </summary>
    bool isHidden = true;

    void Start()
    {
        InGameInputController.Instance.StateChanged += new Action<InGameInputController.STATE>(this.StateHandler);
    }

    void Awake()
    {
        InGameInputController.Instance.StateChanged -= new Action<InGameInputController.STATE>(this.StateHandler);
    }

    void StateHandler(InGameInputController.STATE state)
    {
        switch(state)
        {
            case InGameInputController.STATE.ORGANIZE:
                {
                    if (isHidden)
                        Show();
                    break;
                }
            default:
                {
                    if (isHidden == false)
                        Hide();
                    break;
                }
        }
    }

    /// <summary>
    /// Sets isHidden at once, so re-entering ORGANIZE during the fade-out calls Show, which
    /// restarts the fade-in from alpha 0.
    /// </summary>
    void Hide()
    {
        isGlowing = false;
        isHidden = true;
    }

    void Show() 
    {
        // Stopping first keeps two ShowAll loops from writing alpha to the same sprites.
        StopAllCoroutines();
        StartCoroutine(ShowAll());
    }

    void SetColor(Color col)
    {
        int i = 0;
        while (i < emptySpaces.Length)
        {
            emptySpaces[i].color = col;
            i++;
        }
    }

    IEnumerator ShowAll()
    {
        isHidden = false;
        isGlowing = true;
        int i = 0;
        while (i < emptySpaces.Length)
        {
            emptySpaces[i].gameObject.SetActive(true);
            i++;
        }
        Color color = new Color(1, 1, 1, 0);
        float t = 0f;
        float dur = 0.5f;
        while (t < dur)
        {
            t += Time.deltaTime;
            // Clamping makes the last frame land exactly on full alpha.
            if (t > dur)
                t = dur;
            color.a = t / dur;
            SetColor(color);
            yield return null;
        }
        dur = 1f;
        // Each pass is a two-second pulse: alpha falls from 1 to 0.5 over one second, then rises
        // back.
        while (isGlowing)
        {
            t = dur;
            while (t > 0f && isGlowing)
            {
                t -= Time.deltaTime;
                if (t < 0)
                    t = 0;
                // Maps t/dur in [0,1] to alpha in [0.5,1]: for example, 1 gives 1.0, 0.5 gives
                // 0.75 and 0 gives 0.5.
                color.a = 0.5f * (1 + t / dur);
                SetColor(color);
                yield return null;
            }
            t = 0;
            while (t < dur && isGlowing)
            {
                t += Time.deltaTime;
                if (t > dur)
                    t = dur;
                color.a = 0.5f * (1 + t / dur);
                SetColor(color);
                yield return null;
            }
        }
        // Starts at alpha 1, wherever the pulse stopped.
        t = 0;
        dur = 0.5f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            color.a = 1 - t / dur;
            SetColor(color);
            yield return null;
        }
        // The sprites stay active, at alpha 0.
        isHidden = true;
    }

    IEnumerator HideAll()
    {
        int i = 0;
        while (i < emptySpaces.Length)
        {
            emptySpaces[i].gameObject.SetActive(true);
            i++;
        }
        Color color = Color.white;
        float t = 0;
        // Alpha is set before t advances, so the first frame is fully opaque.
        while (t <= 0.5f)
        {
            color.a = 1 - t / 0.5f;
            int j = 0;
            while (j < emptySpaces.Length)
            {
                emptySpaces[j].color = color;
                j++;
            }
            t += Time.deltaTime;
            yield return null;
        }
        int k = 0;
        while (k < emptySpaces.Length)
        {
            // Deactivates the sprites once they are faded out.
            emptySpaces[k].gameObject.SetActive(false);
            k++;
        }
        isHidden = true;
    }
}
