/*
 * Plays the equipment fusion sequence on its panel. Two copies of the fused item tween while
 * turning white, then an effect and a cupid sprite appear. After that, either the result item
 * scales in with fireworks and a blinking label, or the failure state is shown. Play starts
 * StartPlaying, which calls Show and waits for its fade before animating. isPlaying drops repeat
 * Play calls, and isAnimating drops overlapping Show and Hide calls. SetShader and SetWhiteness
 * drive the _Whiteness shader property on the item and cupid materials.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class FusionAnimationController : MonoBehaviour
{
    public AzureTweener[] positionTweeners;
    public AzureTweener scaleTweener;
    public UISprite item1;
    public UISprite item2;
    public UISprite item3;
    public AnimationCurve resultAlphaCurve;
    public UILabel fusionResult;
    public ParticleSystem effect;
    public ParticleSystem fireworks;
    public UIWidget lightDecor;
    public UIWidget x2;
    public UISprite cupid;
    public AzureTweener cupidTweener;
    public AzureTweener resultTweener;
    public AzurePositionTweener resultPositionTweener;

    public Shader defaultShader;
    public Shader whiteShader;

    public UIPanel panel;

    /// <summary>
    /// Shader property ID for _Whiteness, looked up in Start, so SetWhiteness relies on Start
    /// having run.
    /// </summary>
    int whiteness;

    bool isPlaying;
    public bool IsPlaying {
        get { return isPlaying; }
    }

    bool isAnimating;

	// Use this for initialization
	void Start()
    {
        whiteness = Shader.PropertyToID("_Whiteness");
	}

    public void Show()
    {
        if (!isAnimating) {
            StartCoroutine(StartShowing());
        }
    }

    public void Hide()
    {
        if (!isAnimating) {
            StartCoroutine(StartHiding());
        }
    }

    IEnumerator StartShowing()
    {
        isAnimating = true;

        panel.alpha = 0.0f;
        panel.gameObject.SetActive(true);

        float dur = 0.2f;
        float t = 0.0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            panel.alpha = t / dur;
            yield return null;
        }

        isAnimating = false;
    }

    IEnumerator StartHiding()
    {
        isAnimating = true;

        float dur = 0.2f;
        float t = 0.0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            panel.alpha = 1.0f - t / dur;
            yield return null;
        }

        SetShader(defaultShader);

        panel.gameObject.SetActive(false);

        yield return null;

        isAnimating = false;
    }

    /// <summary>
    /// safe only matters on failure, where it decides whether the x2 widget is shown.
    /// </summary>
    public void Play(int fusedID, int resultID, bool safe)
    {
        if (!isPlaying) {
            StartCoroutine(StartPlaying(fusedID, resultID, safe));
        }
    } 

    IEnumerator StartPlaying(int fusedID, int resultID, bool safe)
    {
        isPlaying = true;

        Show();

        UpdateSprite(fusedID, resultID);

        // Every position tweener is reactivated and reset and the later widgets are hidden, so a
        // replay starts from the same layout whatever the last run left visible.
        for (int i = 0; i < positionTweeners.Length; i++) {
            positionTweeners[i].gameObject.SetActive(true);
            positionTweeners[i].Reset();
        }
        scaleTweener.gameObject.SetActive(false);
        cupidTweener.gameObject.SetActive(false);
        fusionResult.gameObject.SetActive(false);
        lightDecor.gameObject.SetActive(false);
        x2.gameObject.SetActive(false);

        SetShader(defaultShader);

        // Waits for Show's fade-in to finish before the one-second pause.
        while (isAnimating) {
            yield return null;
        }

        yield return new WaitForSeconds(1);

        // Fusion counts as success when the result differs from the fused item: fusedID 5 with
        // resultID 5 fails, while resultID 6 succeeds.
        bool success = !(fusedID == resultID);

        cupid.spriteName = success ? "success" : "failed";

        for (int i = 0; i < positionTweeners.Length; i++) {
            positionTweeners[i].Tween();
        }

        AzureSoundManager2D.PlaySFX("SFX_Fusion");

        SetShader(whiteShader);
        SetWhiteness(0.0f);

        float t = 0.0f;
        // The whitening ramp uses the first position tweener's duration, and only that tweener's
        // IsTweening is polled, so positionTweeners must not be empty. Whiteness rises from 0 to 1
        // while the items move.
        float duration = positionTweeners[0].Duration;
        while (t < duration) {
            t += Time.deltaTime;
            if (t > duration) {
                t = duration;
            }
            SetWhiteness(t / duration);

            panel.Refresh();

            yield return null;
        }

        // Polls every 0.1 s until the first tweener stops, covering any gap between the ramp
        // ending and the tween ending.
        while (positionTweeners[0].IsTweening) {
            yield return new WaitForSeconds(0.1f);
        }

        // <play effect>
        effect.Play();
        AzureSoundManager2D.PlaySFX("SFX_Chest");
        yield return new WaitForSeconds(0.5f);

        cupidTweener.gameObject.SetActive(true);
        cupidTweener.Reset();
        cupidTweener.Tween();
        yield return new WaitForSeconds(0.35f);

        // On success the moving copies are hidden in favour of the scaling result item; on failure
        // only item2 is hidden.
        if (success) {
            for (int i = 0; i < positionTweeners.Length; i++) {
                positionTweeners[i].gameObject.SetActive(false);
            }

            scaleTweener.gameObject.SetActive(true);
            scaleTweener.Reset();
            scaleTweener.Tween();

            AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");

            lightDecor.gameObject.SetActive(true);

            fireworks.Play();

            fusionResult.gameObject.SetActive(true);

            // Inside this branch success is true, so the label reads FUSION SUCCESS.
            fusionResult.text = "FUSION " + (success ? "SUCCESS" : "FAILED");

            // BlinkText runs alongside the whiteness fade-back and is not awaited.
            StartCoroutine(BlinkText());

            t = 0.0f;
            duration = scaleTweener.Duration;
            while (t < duration) {
                t += Time.deltaTime;
                if (t > duration) {
                    t = duration;
                }
                // Whiteness ramps back from 1 to 0 over the scale tween's duration.
                SetWhiteness(1.0f - t / duration);
                panel.Refresh();
                yield return null;
            }

            while (scaleTweener.IsTweening) {
                yield return new WaitForSeconds(0.1f);
            }

            // The sequence ends only after the fireworks particle system has stopped, polled every
            // 0.1 s.
            while (fireworks.isPlaying) {
                yield return new WaitForSeconds(0.1f);
            }
        } 
        else {
            item2.gameObject.SetActive(false);
            AzureSoundManager2D.PlaySFX("SFX_FailAnthem");

            t = 0.0f;
            duration = scaleTweener.Duration;
            while (t < duration) {
                t += Time.deltaTime;
                if (t > duration) {
                    t = duration;
                }
                SetWhiteness(1.0f - t / duration);
                panel.Refresh();
                yield return null;
            }

            x2.gameObject.SetActive(safe);
        }

        // Restores the default shader and clears isPlaying so Play can run again; Hide also
        // restores the default shader.
        SetShader(defaultShader);
        isPlaying = false;
    }

    void SetShader(Shader shader)
    {
        item1.material.shader = shader;
        item2.material.shader = shader;
        item3.material.shader = shader;
    }

    void SetWhiteness(float white)
    {
        item1.material.SetFloat(whiteness, white);
        item2.material.SetFloat(whiteness, white);
        item3.material.SetFloat(whiteness, white);
        cupid.material.SetFloat(whiteness, white);
    }

    void UpdateSprite(int fusedID, int resultID)
    {
        // item1 and item2 both show the fused equipment and item3 the result. Each atlas is loaded
        // from Resources under Atlas/ by the equipment's AtlasName, and sprite names are the
        // equipment Name plus .psd.
        string atlasFolder = "Atlas/";
        UIAtlas atlas1 = Resources.Load<UIAtlas>(atlasFolder + 
                                                 ZenvonixData.EquipmentDictionary[fusedID].AtlasName);
        UIAtlas atlas2 = Resources.Load<UIAtlas>(atlasFolder + 
                                                 ZenvonixData.EquipmentDictionary[resultID].AtlasName);
        item1.atlas = atlas1;
        item2.atlas = atlas1;
        item3.atlas = atlas2;

        var fusedName = ZenvonixData.EquipmentDictionary[fusedID].Name + ".psd";
        item1.spriteName = fusedName;
        item2.spriteName = fusedName;

        item3.spriteName = ZenvonixData.EquipmentDictionary[resultID].Name + ".psd";

        // Frees assets no longer referenced once the sprite atlases have been swapped.
        Resources.UnloadUnusedAssets();
    }

    IEnumerator BlinkText()
    {
        resultTweener.Reset();
        resultTweener.Tween();

        resultPositionTweener.Reset();
        resultPositionTweener.Tween();

        fusionResult.alpha = 1.0f;
        float t = 0.0f;
        // The alpha curve runs for the position tween's duration minus 0.55 s, then the coroutine
        // waits for resultTweener to stop.
        float duration = resultPositionTweener.Duration - 0.55f;
        while (t < duration) {
            t += Time.deltaTime;
            if (t > duration) {
                t = duration;
            }
            fusionResult.alpha = resultAlphaCurve.Evaluate(t / duration);
            yield return null;
        }

        while (resultTweener.IsTweening) {
            yield return null;
        }
    }
}
