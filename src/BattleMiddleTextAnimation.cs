/*
 * Shows a word on a bar in mid-screen through a singleton: Awake registers the instance and hides
 * it, then static Play reactivates it and runs StartPlaying. The bar fades in, each label tweens
 * in textDelay apart, all hold 0.75 s, then the labels fade out in the same order as the bar hides
 * alongside the last one. The object deactivates at the end. Play and IsPlaying use the instance,
 * so Awake must have run.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Ingame/BattleOpeningAnimation")]
public class BattleMiddleTextAnimation : MonoBehaviour {
    
    private bool isPlaying;
    
    public AzureTweener barTweener;
    private UISprite bar;
    public AzureScaleTweener[] textTweeners;
    private UILabel[] texts;
    /// <summary>
    /// Set in Awake; a later Awake replaces it.
    /// </summary>
    private static BattleMiddleTextAnimation instance;

    public float textDelay = 0.1f;

    public static bool IsPlaying {
        get { return instance.isPlaying; }
    }

    void Awake() {
        instance = this;

        gameObject.SetActive(false);

        // Labels are parallel to textTweeners, one per tweener.
        texts = new UILabel[textTweeners.Length];
        for (int i = 0; i < textTweeners.Length; i++) {
            texts[i] = textTweeners[i].GetComponent<UILabel>();
        }
        bar = barTweener.GetComponent<UISprite>();
    }

    #region private functions
    public static void Play(string word) {
        instance.gameObject.SetActive(true);
        instance.StartCoroutine(instance.StartPlaying(HolyEmpireHelper.Capitalize(word)));
    }

    private IEnumerator StartPlaying(string word) {
        instance.isPlaying = true;
        barTweener.Reset();
        for (int i = 0; i < textTweeners.Length; i++) {
            textTweeners[i].Reset();
            texts[i].alpha = 0;
        }
        yield return StartCoroutine(ShowBar());
        for (int i = 0; i < textTweeners.Length; i++) {
            StartCoroutine(ShowText(i, word));
            yield return new WaitForSeconds(textDelay);
        }
        // Waits only on the last tweener, since it starts last.
        while (textTweeners[textTweeners.Length - 1].IsTweening) {
            yield return null;
        }

        yield return new WaitForSeconds(0.75f);

        for (int i = 0; i < textTweeners.Length; i++) {
            // The bar hides alongside the last label, and the sequence waits for that label's
            // fade.
            if (i == textTweeners.Length - 1) {
                StartCoroutine(HideBar());
                yield return StartCoroutine(HideText(i));
            }
            else {
                StartCoroutine(HideText(i));
                yield return new WaitForSeconds(textDelay);
            }
        }

        instance.isPlaying = false;
        instance.gameObject.SetActive(false);
    }

    private IEnumerator ShowBar() {
        barTweener.Tween();
        float t = 0;
        float dur = barTweener.Duration;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            // Bar alpha peaks at 0.78; halfway through, it is 0.39.
            bar.alpha = t / dur * 0.78f;
            yield return null;
        }
    }

    private IEnumerator HideBar() {
        barTweener.TweenBack();
        float t = 0;
        float dur = barTweener.Duration;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            bar.alpha = (1 - t / dur) * 0.78f;
            yield return null;
        }
    }

    private IEnumerator ShowText(int index, string word) {
        float t = 0;
        float dur = textTweeners[index].Duration;
        textTweeners[index].Tween();
        texts[index].text = word;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            texts[index].alpha = t / dur;
            yield return null;
        }
    }

    private IEnumerator HideText(int index) {
        float t = 0;
        float dur = textTweeners[index].Duration;
        textTweeners[index].TweenBack();
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            texts[index].alpha = 1 - t / dur;
            yield return null;
        }
    }
    #endregion
}
