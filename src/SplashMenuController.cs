/*
 * Runs the splash screen as one coroutine sequence. Start begins an analytics session, applies the
 * saved mute setting, plays the title music, loads the artwork from streaming assets and fades the
 * splash widget out. It then queues one animation load per unit and waits for all of them, plays
 * the title and flash tweens, waits for a tap, resets save data when needed and loads the main
 * menu. Each finished load calls CleanupSprite, which advances loadedCount and starts
 * UpdatePercentage to move the label and bar toward loadedCount/maxCount. If the artwork fails to
 * load, the error panel is shown and the sequence stops after the fade.
 */
using System.Collections;
using UnityEngine;

public class SplashMenuController : MonoBehaviour
{
    /* class variables */
    public UIWidget splashScreen;
    public tk2dSpriteAnimator dummySprite;
    public UILabel versionLabel;
    public UILabel loadingLabel;
    public UILabel percentageLabel;
    public UISprite loadingBar;
    public UISprite loading;
    public UILabel startGameLabel;

    public AzureTweener Title;
    public AzureTweener flash;
    public Transform flashEnd;
    public AnimationCurve flashCurve;
    public AzureMaterialColorTweener blinker;
    public Transform Spark;

    public Renderer artwork;

    public GameObject errorPanel;

    /// <summary>
    /// Set only by LoadArtwork; when true, Start does nothing after the fade and the error panel
    /// stays up.
    /// </summary>
    bool error;

    /// <summary>
    /// Counts finished unit loads; CleanupSprite increments it once per completion and
    /// PreloadAssets resets it to zero.
    /// </summary>
    int loadedCount;
    /// <summary>
    /// Set to the number of unit entries, which matches the number of loads PreloadAssets queues.
    /// </summary>
    int maxCount;
    /// <summary>
    /// The percentage on screen, raised one whole point per frame toward currentPercentage.
    /// </summary>
    float lastPercentage;
    float currentPercentage;
    /// <summary>
    /// Keeps a single UpdatePercentage loop running; callbacks that arrive meanwhile do nothing,
    /// but the running loop re-reads the counters on every step and still catches up.
    /// </summary>
    bool isUpdating;

    /// <summary>
    /// Tap input is ignored until the intro tweens finish; isTapped then ends the start-label blink
    /// loop.
    /// </summary>
    bool isFinishedLoading;
    bool isTapped;

    /// <summary>
    /// UpdatePercentage overwrites currentPercentage from the counters, so a value set here only
    /// lasts until its next step.
    /// </summary>
    public int CurrentPercentage
    {
        set { currentPercentage = value; }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        AzureGoogleAnalytics.Instance.ga.StartSession();
        versionLabel.text = "v. 1.4.1";
        
        bool muted = Data.LoadSoundSetting();

        if (muted)
        {
            AzureSoundManager2D.MuteAll();
        }

        AzureSoundManager2D.PlayBGM("Zenvonix - Title Screen");

        string path = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/" + "Knight" + ".unity3d";

        // When the unit bundle at version 1 is not cached, the whole cache is cleared before any
        // loading starts.
        if (!Caching.IsVersionCached(path, 1))
            Caching.CleanCache();

        /* STARTING ANIM */
        startGameLabel.alpha = 0f;
        // Puts both tweens back at their start pose before the artwork appears.
        Title.Reset();
        flash.Reset();

        //LOAD ARTWORK
        yield return StartCoroutine(LoadArtwork());

        //FADE OUT COUNTING
        yield return StartCoroutine(FadeSplashScreen());

        if (!error)
        {
            // Only queues the loads and returns at once; WaitTillFullyLoaded polls the counters to
            // find when they are done.
            PreloadAssets();

            /* KEEP UPDATING UNITL FULLY LOADED */
            yield return StartCoroutine(WaitTillFullyLoaded());

            /* ANIMATE TITLE AND FLASH */
            Title.Tween();
            while (Title.IsTweening)
            {
                yield return null;
            }
            // The flash starts only after the title tween has ended.
            flash.Tween();
            // Runs alongside the flash tween and keeps going after it ends.
            StartCoroutine(BlinkFlash());

            while (flash.IsTweening)
            {
                yield return null;
            }
            // From here on Update records taps, so taps made during loading or the intro have no
            // effect.
            isFinishedLoading = true;

            /* FADE iN GAME START BUTTON */
            yield return StartCoroutine(BlinkStartGameLabel());
            //Load new game data
            if (!Data.CanLoad() || !Data.IsFinishedTutorial())
            {
                Data.DeleteData();
                ZenvonixAchievement.DeleteAchievements();

                Data.SetDefault();

                PlayerController player = FindObjectOfType(typeof(PlayerController)) as PlayerController;
                player.Load();

                //TEST
                player.AddEmerald(300);
                player.AddSapphire(30);
                player.AddToInventory(23);
                player.AddToInventory(4);
                player.RemoveFromInventory(4);
            }

            // Runs on every path that reaches the main menu load, whether or not a fresh save was
            // made.
            Data.ResetPromo3();

            /* LOAD MAIN MENU SCENE */
            LoadingController.LoadLevel("MainMenu");
        }
    }

    /// <summary>
    /// Alternates the blinker forward and back, waiting for each half to finish; there is no exit
    /// condition, so it runs until the coroutine is stopped or this object goes away.
    /// </summary>
    IEnumerator BlinkFlash()
    {
        while (true)
        {
            blinker.Tween();
            while (blinker.IsTweening)
            {
                yield return null;
            }

            blinker.TweenBack();
            while (blinker.IsTweening)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Reads the artwork image from streaming assets. On success it becomes the artwork material's
    /// texture; on failure the error flag is set and the error panel shown. The request is disposed
    /// in both cases.
    /// </summary>
    IEnumerator LoadArtwork()
    {
        string path = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/" + "Artwork" + ".jpg";
        WWW www = new WWW(path);
        yield return www;

        if (www.error == null)
        {
            // The 2x2 size is only a placeholder; LoadImageIntoTexture resizes the texture to the
            // decoded image.
            Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
            tex.wrapMode = TextureWrapMode.Repeat;
            www.LoadImageIntoTexture(tex);
            artwork.material.mainTexture = tex;
            tex = null;
        }
        else
        {
            error = true;
            ShowError();
        }
        www.Dispose();
    }

    /// <summary>
    /// Hides the artwork so that only the error panel is visible.
    /// </summary>
    void ShowError()
    {
        errorPanel.SetActive(true);
        artwork.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isFinishedLoading && Input.GetMouseButtonDown(0))
        {
            isTapped = true;
        }
    }

    /// <summary>
    /// Hides the loading widgets at once, then lerps the splash widget's alpha to 0 over 0.5 s. t
    /// is clamped so the last frame lands exactly on the target: with 0.3 s frames t goes 0.3, then
    /// 0.6 clamped to 0.5, giving factor 1.
    /// </summary>
    IEnumerator FadeSplashScreen()
    {
        float t = 0f;
        float fadeDuration = 0.5f;

        //widget fade out
        loadingLabel.alpha = 0f;
        percentageLabel.alpha = 0f;
        loading.alpha = 0f;

        Color startCol = splashScreen.color;
        Color targetCol = startCol;
        targetCol.a = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;

            if (t > fadeDuration)
            {
                t = fadeDuration;
            }

            splashScreen.color = Color.Lerp(startCol, targetCol, t / fadeDuration);
            yield return null;
        }

        // Shows the loading sprite again so it is visible while preloading runs.
        loading.alpha = 1f;
    }

    /// <summary>
    /// Makes the start label pulse, with 1 s up to full, a 0.5 s hold and 1 s back down, until a
    /// tap. It then plays the button sound, sends the flash scale tween on to flashEnd, fades the
    /// blinker back, fades the label out over 0.3 s, waits for the flash, pauses and tweens the
    /// flash back.
    /// </summary>
    IEnumerator BlinkStartGameLabel()
    {
        float t = 0f;
        float duration = 1f;

        bool isFading = false;

        startGameLabel.alpha = 0f;

        //Looping fade in and out
        while (!isTapped)
        {
            if (isFading)
            {
                t -= Time.deltaTime;

                if (t < 0f)
                {
                    t = 0f;
                    isFading = false;
                }
            }
            else
            {
                t += Time.deltaTime;

                if (t > duration)
                {
                    t = duration;
                    isFading = true;
                    // Alpha is set before the hold so the label stays fully visible during the 0.5
                    // s pause.
                    startGameLabel.alpha = t / duration;

                    yield return new WaitForSeconds(0.5f);
                }
            }

            startGameLabel.alpha = t / duration;

            yield return null;
        }

        startGameLabel.alpha = 1f;

        yield return null;

        AzureSoundManager2D.PlaySFX("SFX_TitleScreenButton");
        // Relies on flash being a scale tweener; its scale targets and curve are rewritten for the
        // exit animation.
        AzureScaleTweener tweener = flash as AzureScaleTweener;
        tweener.Duration = 0.3f;
        tweener.curve = flashCurve;
        // The new tween starts from where the intro flash ended, so the scale continues without a
        // jump.
        tweener.startScale = tweener.targetScale;
        tweener.targetScale = flashEnd;
        tweener.Reset();
        tweener.Tween();
        // The blinker jumps to its end state and then fades back over 0.6 s.
        blinker.Finish();
        blinker.Duration = 0.6f;
        blinker.TweenBack();

        duration = 0.3f;
        // The label fades from alpha 1 to 0 over 0.3 s.
        t = duration;
        while (t > 0)
        {
            t -= Time.deltaTime;

            if (t < 0)
            {
                t = 0;
            }
            startGameLabel.alpha = t / duration;
            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.3f);

        tweener.TweenBack();
        while (tweener.IsTweening)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Steps the displayed percentage up one point per frame, re-reading the counters each step so
    /// loads that finish mid-loop are included, and sets bar fill to lastPercentage/100. Example:
    /// with 3 of 8 loaded the target is 37.5, so the display climbs until it reaches 38.
    /// </summary>
    IEnumerator UpdatePercentage()
    {
        if (!isUpdating)
        {
            isUpdating = true;

            currentPercentage = GetCurrentPercentage();

            while (lastPercentage < currentPercentage)
            {
                lastPercentage++;

                currentPercentage = GetCurrentPercentage();

                percentageLabel.text = ((int)lastPercentage) + "%";
                loadingBar.fillAmount = lastPercentage * 0.01f;
                yield return null;
            }

            isUpdating = false;
        }

        yield break;
    }

    float GetCurrentPercentage()
    {
        // Counters are cast to float so the division keeps its fraction: 3/8 gives 37.5 rather
        // than 0.
        float p = ((float)loadedCount / ((float)maxCount)) * 100f;
        return p;
    }

    /// <summary>
    /// Queues one load per unit on the same dummy animator. The loads run one at a time through the
    /// ZenvonixData queue.
    /// </summary>
    void PreloadAssets()
    {
        // The counters are reset before queueing so the count starts again from zero.
        loadedCount = 0;
        maxCount = ZenvonixData.UnitDictionary.Count;

        foreach (var unitPair in ZenvonixData.UnitDictionary)
        {
            string source = unitPair.Value.Name;
            // Each completion runs CleanupSprite, and ZenvonixData queues it to run after that
            // unit's load.
            System.Action onCompleteLoading = CleanupSprite;

            ZenvonixData.LoadAnimation(source, dummySprite, onCompleteLoading);
        }
    }

    /// <summary>
    /// Runs once per finished load. It drops cached category-3 animations, frees unused assets,
    /// counts the load and refreshes the display.
    /// </summary>
    void CleanupSprite()
    {
        loadedCount++;
        ZenvonixData.ClearUnusedUnitSprite();
        Resources.UnloadUnusedAssets();
        StartCoroutine(UpdatePercentage());
    }

    /// <summary>
    /// Polls once a second until every load is counted, then waits for the display loop so the bar
    /// reaches its final value. It starts the fade of the loading sprite without waiting for it.
    /// </summary>
    IEnumerator WaitTillFullyLoaded()
    {
        while (loadedCount < maxCount)
        {
            yield return new WaitForSeconds(1f);
        }

        while(isUpdating)
        {
            yield return new WaitForSeconds(1f);
        }

        StartCoroutine(FadePercentage());
    }

    /// <summary>
    /// Fades the loading sprite from alpha 1 to 0 over 0.3 s, with t clamped on the last frame.
    /// </summary>
    IEnumerator FadePercentage()
    {
        float t = 0f;
        float dur = 0.3f;
        while(t < dur)
        {
            t += Time.deltaTime;
            if(t >= dur)
            {
                t = dur;
            }

            float alpha = 1f - (t / dur);

            loading.alpha = alpha;

            yield return null;
        }
    }
}
