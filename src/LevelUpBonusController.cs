/*
 * Shows a level-up reward. It credits the sapphires to the player and saves before any animation.
 * It then fades the main widget in, starts the sub tween after 0.2 s, fades the sub widget out,
 * waits 0.3 s, fades the main widget out and hides the panel.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class LevelUpBonusController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener main;
    public AzureTweener sub;
    public UIWidget mainSprite;
    public UIWidget subSprite;
    public UILabel sapValue;

    // Use this for initialization
    void Start()
    {
	
    }

    /// <summary>
    /// With fade true, alpha runs from 1 to 0; with false, from 0 to 1. It is clamped so the last
    /// frame reaches the end value exactly.
    /// </summary>
    IEnumerator FadeWidget(UIWidget widget, float dur, bool fade)
    {
        float t = 0.0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            widget.alpha = fade ? 1.0f - t / dur : t / dur;
            yield return null;
        }
    }

    /// <summary>
    /// Returns the Coroutine so a caller can yield on it and wait for the whole animation.
    /// </summary>
    public Coroutine Play(int sap)
    {
        return StartCoroutine(Animate(sap));
    }

    IEnumerator Animate(int sap)
    {
        // add sap
        sapValue.text = "+" + sap;
        PlayerController.Instance.AddSapphire(sap);
        Data.SaveLevelup();

        main.Reset();
        sub.Reset();
        subSprite.alpha = 0.0f;

        panel.gameObject.SetActive(true);
        main.Tween();
        // This fade-in is not awaited; it runs alongside the 0.2 s wait and the sub tween.
        StartCoroutine(FadeWidget(mainSprite, main.duration, false));
        yield return new WaitForSeconds(0.2f);
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        sub.Tween();

        yield return StartCoroutine(FadeWidget(subSprite, sub.duration, true));
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(FadeWidget(mainSprite, main.duration, true));
        panel.gameObject.SetActive(false);
    }
}
