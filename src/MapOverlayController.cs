/*
 * Fades an overlay renderer's alpha between zero and its starting value. It shows during weather
 * animation, in the SCOUT, RIOT and ASSASSINATE states, and for a fortress selection during the
 * player's turn. Handlers only set the isShowing target and call TryInterpolate. A single
 * coroutine moves the shared t toward 0 or dur, rereading the target each frame, so a change
 * mid-fade reverses direction. The object is deactivated once fully hidden.
 */
using UnityEngine;
using System.Collections;

public class MapOverlayController : MonoBehaviour
{
    const float dur = 0.2f;

    bool isShowing = false;
    bool isInterpolating = false;
    float t = 0f;
    float startAlpha;

    bool isPlayerTurn;

    void Start()
    {
        // The material's alpha at start counts as fully shown; the object then hides, since t
        // starts at 0.
        startAlpha = renderer.material.color.a;

        WorldController.Instance.TurnChanged += HandleTurnChanged;
        WorldController.Instance.FortressChanged += HandleFortressChanged;
        WorldController.Instance.StateChanged += HandleStateChanged;
        WorldController.Instance.WeatherChangeAnimated += HandleWeatherChangeAnimated;

        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        WorldController.Instance.TurnChanged -= HandleTurnChanged;
        WorldController.Instance.FortressChanged -= HandleFortressChanged;
        WorldController.Instance.StateChanged -= HandleStateChanged;
        WorldController.Instance.WeatherChangeAnimated -= HandleWeatherChangeAnimated;
    }

    void HandleWeatherChangeAnimated(bool animating)
    {
        isShowing = animating;
        TryInterpolate();
    }

    void HandleStateChanged(WorldController.STATE state)
    {
        switch (state)
        {
            case WorldController.STATE.NORMAL:
            case WorldController.STATE.ATTACK:
                isShowing = false;
                TryInterpolate();
            break;

            // show in these states
            case WorldController.STATE.SCOUT:
            case WorldController.STATE.RIOT:
            case WorldController.STATE.ASSASSINATE:
                isShowing = true;
                TryInterpolate();
            break;
        }
    }

    void HandleTurnChanged(bool player)
    {
        isPlayerTurn = player;
    }

    void HandleFortressChanged(Fortress fort)
    {
        // only care if its the player turn
        if (!isPlayerTurn)
        {
            // Outside the player's turn a selection always hides the overlay.
            isShowing = false; 
        }
        else
        {
            isShowing = fort != null;
        }

        TryInterpolate(); // Start the fade in/out animation
    }

    void TryInterpolate()
    {
        if (!isInterpolating)
        {
            // Activated first because a coroutine cannot start on an inactive object; a call
            // during a running fade only changes the target it reads.
            gameObject.SetActive(true);
            StartCoroutine(Interpolate());
        }
    }

    IEnumerator Interpolate()
    {
        isInterpolating = true;

        while (isShowing ? t < dur : t > 0)
        {
            t += isShowing ? Time.deltaTime : -Time.deltaTime;
            if (isShowing ? t > dur : t < 0)
            {
                t = isShowing ? dur : 0;
            }

            Color col = renderer.material.color;
            // e.g. halfway, t = 0.1, gives half of startAlpha.
            col.a = (t / dur) * startAlpha;
            renderer.material.color = col;

            yield return null;
        }

        // Stays active only if the fade ended in the shown state.
        gameObject.SetActive(isShowing);

        isInterpolating = false;
    }
}
