/*
 * Runs the dungeon end-of-run flow. When the dungeon-over event fires, it fades in a revive offer
 * priced by how many revives were already bought. The player can spend jewels to run the revive
 * sequence and resume play. On decline or retreat, it plays the game-over panel, which fills the
 * wave score, best score and rewards and fades them in one by one. InterpolateRevive moves the
 * revive panel toward shown or hidden through the shared showRevive, reviveT and isAnimatingRevive
 * fields, and ShowGameover waits on it. Outside a dungeon, Start deactivates the object before
 * subscribing to anything.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonGameOverController : MonoBehaviour {
    public UIPanel panel;
    public AzureTweener tweener;
    public AzureTweener tweener2;

    public UILabel jewelValue;
    public UILabel expValue;
    public UILabel score;
    public UILabel best;
    public UIWidget[] contents;
    public UIWidget window;
    public UIWidget window2;
    public UIWidget gameover;
    
    public UIWidget fb;
    public UIButton fbButton;
    public UIWidget ok;
    public UIButton okButton;

    public Shader defaultShader;
    public Shader whiteShader;

    /// <summary>
    /// Shader property ID for _Whiteness, set in Start before the dungeon check and used by
    /// AnimateWindow to fade the window from white.
    /// </summary>
    private int whiteness;
    
    private int totalExp;
    private int totalJewel;
    private int gainedExp;
    private int gainedJewel; 

    #region Revive
    public UIPanel revivePanel;
    public AzureTweener reviveTweener;
    public UILabel reviveCost;
    public UILabel ownedJewel;
    public GameObject redder;
    public GameObject blinker;
    public ParticleSystem sparkle;
    /// <summary>
    /// True while an InterpolateRevive coroutine runs. Callers check it so they never start a
    /// second one, and ShowGameover waits until it clears.
    /// </summary>
    private bool isAnimatingRevive;
    /// <summary>
    /// Direction InterpolateRevive heads in: true fades the revive panel in, false fades it out. It
    /// is read every frame, so changing it mid-fade reverses the running animation.
    /// </summary>
    private bool showRevive;
    /// <summary>
    /// Revive panel progress in seconds, kept between 0 and reviveTweener.Duration and carried over
    /// from one run of InterpolateRevive to the next.
    /// </summary>
    private float reviveT;
    public SkillAnimationRevive reviveAnim;

    /// <summary>
    /// Price charged once reviveCount + 1 has no entry in ReviveCosts, that is from the seventh
    /// revive on.
    /// </summary>
    private int MAX_REVIVE_COST;
    /// <summary>
    /// Price of the n-th revive, keyed by n starting at 1.
    /// </summary>
    private Dictionary<int, int> ReviveCosts;
    #endregion

    #region Runtime Var
    private InGameInputController controller;
    private PlayerController player;
    /// <summary>
    /// Set once Start subscribes to the static events, so OnDestroy only unsubscribes what was
    /// subscribed.
    /// </summary>
    private bool isRegistered;
    /// <summary>
    /// Price of the revive currently offered, set by HandleDungeonOver.
    /// </summary>
    private int cost;
    /// <summary>
    /// Revives bought this run; it picks the next price from ReviveCosts.
    /// </summary>
    private int reviveCount;
    #endregion

    public DungeonGameOverController() {
        MAX_REVIVE_COST = 350;
        ReviveCosts = new Dictionary<int, int> {
            { 1, 20 },
            { 2, 40 },
            { 3, 70 },
            { 4, 100 },
            { 5, 150 },
            { 6, 350 }
        };
    }

    
    #region Properties
    public int TotalExp {
        get { return totalExp; }
    }

    public int TotalJewel {
        get { return totalJewel; }
    }

    public int GainedExp {
        get { return gainedExp; }
    }

    public int GainedJewel {
        get { return gainedJewel; }
    }
    #endregion

    #region Controller Methods
    private void OnDestroy() {
        if (isRegistered) {
            InGameInputController.DungeonOver -= HandleDungeonOver;
            DungeonGameOverButton.Pressed -= HandlePressed;
            ConfirmRetreatController.Retreated -= HandleRetreated;
            AzureIAP.ProductBought -= HandleProductBought;
        }
    }

    private void Start() {
        whiteness = Shader.PropertyToID("_Whiteness");

        if (!Communicator.IsDungeon) {
            gameObject.SetActive(false);
            return;
        }

        controller = FindObjectOfType<InGameInputController>();
        player = FindObjectOfType<PlayerController>();
        
        InGameInputController.DungeonOver += HandleDungeonOver;
        DungeonGameOverButton.Pressed += HandlePressed;
        ConfirmRetreatController.Retreated += HandleRetreated;
        isRegistered = true;

        AzureIAP.ProductBought += HandleProductBought;
    }

    /// <summary>
    /// Credits 500 jewels when the purchased product id is emerald1 and refreshes the owned-jewel
    /// label; other product ids are ignored.
    /// </summary>
    private void HandleProductBought(string obj) {
        if (obj == "emerald1") {
            player.AddEmerald(500);
            UpdateOwnedJewel();
        }
    }

    /// <summary>
    /// Retreat skips the revive offer: the state goes to RESULT and everything is stopped before
    /// the game-over panel plays.
    /// </summary>
    private void HandleRetreated() {
        controller.ChangeState(InGameInputController.STATE.RESULT);
        controller.StopAll();
        StartCoroutine(ShowGameover());
    }

    private void UpdateOwnedJewel() {
        int val = player.Emerald;
        // The custom format #,# renders zero as an empty string, hence the explicit 0; 1500 shows
        // as 1,500 where the culture groups digits with commas.
        ownedJewel.text = val == 0 ? "0" : val.ToString("#,#");
    }

    private void HandlePressed(DungeonGameOverButton.ACTION action) {
        switch (action) {
            case DungeonGameOverButton.ACTION.MAIN_MENU:
                // Logs Wave - 1 as waves survived, the same count AdjustScores uses as the score.
                AzureGoogleAnalytics.Instance.ga.LogEvent("Progress", "Dungeon", "Wave Survived", DungeonController.Wave - 1);
                LoadingController.LoadLevel("MainMenu");
                break;
            case DungeonGameOverButton.ACTION.REVIVE:
                // The revive goes ahead only when the player owns at least the offered price;
                // otherwise the press does nothing.
                if (player.Emerald >= cost) {
                    player.ReduceEmerald(cost);
                    UpdateReviveButton();
                    UpdateOwnedJewel();
                    // Counting the revive here raises the price of the next offer, e.g. after the
                    // first revive the next one costs 40.
                    reviveCount += 1;
                    StartCoroutine(Revive());
                }
                break;
            case DungeonGameOverButton.ACTION.SHOW_GAMEOVER:                
                // Declining the revive fades the revive panel out and starts the game-over panel,
                // which waits for that fade to finish.
                showRevive = false;
                if (!showRevive) sparkle.Stop();
                sparkle.gameObject.SetActive(showRevive);
                if (!isAnimatingRevive) StartCoroutine(InterpolateRevive());
                StartCoroutine(ShowGameover());
                break;
            case DungeonGameOverButton.ACTION.BUY_JEWEL:
                // Only starts the purchase; the jewels are credited by HandleProductBought when
                // the purchase event arrives.
                AzureIAP.Buy("emerald1");
                break;
        }
    }

    private void HandleDungeonOver() {
        showRevive = true;
        // Looks up the price of the next revive: with reviveCount 0 the key is 1 and the cost 20;
        // after six revives key 7 is absent and MAX_REVIVE_COST of 350 applies.
        if (ReviveCosts.ContainsKey(reviveCount + 1)) {
            cost = ReviveCosts[reviveCount + 1];
        }
        else {
            cost = MAX_REVIVE_COST;
        }
        reviveCost.text = cost.ToString();
        UpdateReviveButton();
        UpdateOwnedJewel();
        sparkle.gameObject.SetActive(showRevive);
        // If a fade is already running, it picks up the new direction through showRevive instead
        // of a second coroutine starting.
        if (!isAnimatingRevive) StartCoroutine(InterpolateRevive());
    }

    private void UpdateReviveButton() {
        // Shows the red marker when jewels fall short and the blinking one when they cover the
        // price.
        bool enough = (player.Emerald >= cost);
        redder.SetActive(!enough);
        blinker.SetActive(enough);
    }

    /// <summary>
    /// Plays the revive sequence after the price is paid. It hides the offer, restores music
    /// volume, turns the camera to the allies, plays the revive animation, resumes the game,
    /// returns to the battle camera and sets the input state back to NONE. Each step is awaited
    /// before the next starts.
    /// </summary>
    private IEnumerator Revive() {
        showRevive = false;
        if (!showRevive) sparkle.Stop();
        sparkle.gameObject.SetActive(showRevive);
        AzureSoundManager2D.SetBGMVolume(1, true);
        // The fade is awaited only when it is started here; a fade already running is not waited
        // for.
        if (!isAnimatingRevive) yield return StartCoroutine(InterpolateRevive());
        yield return controller.SetCameraAlliesView();
        yield return new WaitForSeconds(1);
        reviveAnim.gameObject.SetActive(true);
        yield return reviveAnim.Play();
        reviveAnim.gameObject.SetActive(false);
        controller.ResumeAll();
        yield return new WaitForSeconds(1);
        yield return controller.SetCameraBattleView();
        controller.ChangeState(InGameInputController.STATE.NONE);
    }
    #endregion

    #region Coroutines
    private void ShowContent(bool show) {
        for (int i = 0; i < contents.Length; i++) {
            contents[i].gameObject.SetActive(show);
        }
    }

    /// <summary>
    /// Starts after the given delay. It shows the contents, fades each one in over 0.1 seconds in
    /// parallel, and fades window2 from alpha 1 to 0 over tweener2's duration while tweener2 plays.
    /// </summary>
    private IEnumerator AnimateWindow2(float delay) {
        yield return new WaitForSeconds(delay);
        ShowContent(true);
        for (int i = 0; i < contents.Length; i++) {
            StartCoroutine(FadeInWidget(contents[i], 0.1f, true));
        }

        tweener2.Tween();

        var t = 0f;
        var dur = tweener2.duration;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }

            window2.alpha = 1f - t / dur;
            yield return null;
        }
    }

    /// <summary>
    /// Flashes the window white: it swaps in the white shader at whiteness 0.8 and eases it to 0
    /// over 0.7 seconds (0.4 at 0.35 seconds). It then waits for both tweeners to stop before
    /// restoring the default shader.
    /// </summary>
    private IEnumerator AnimateWindow() {
        float t = 0f;
        float dur = 0.7f;

        tweener.Reset();
        tweener2.Reset();
        window.material.shader = whiteShader;
        window.material.SetFloat(whiteness, 0.8f);
        // The panel is refreshed after each material change so the new value is drawn.
        panel.Refresh();

        tweener.Tween();
        StartCoroutine(AnimateWindow2(0.2f));

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            
            window.material.SetFloat(whiteness, 0.8f - t / dur * 0.8f);
            panel.Refresh();

            yield return null;
        }

        while (tweener.IsTweening) {
            yield return null;
        }

        while (tweener2.IsTweening) {
            yield return null;
        }

        window.material.shader = defaultShader;
        panel.Refresh();
    }

    /// <summary>
    /// Game-over sequence. It waits for any revive panel fade to end, then fills the labels through
    /// AdjustScores(false) without granting rewards and hides every element. The panel then fades
    /// in over tweener.Duration while the window and title animate, and score, best, jewels and exp
    /// are revealed one at a time, each with a sound.
    /// </summary>
    private IEnumerator ShowGameover() {
        while (isAnimatingRevive) {
            yield return null;
        }
        AdjustScores(false);
        gameover.gameObject.SetActive(false);
        score.gameObject.SetActive(false);
        best.gameObject.SetActive(false);
        jewelValue.gameObject.SetActive(false);
        expValue.gameObject.SetActive(false);
        
        fb.gameObject.SetActive(false);
        fbButton.enabled = false;
        ok.gameObject.SetActive(false);
        // Both buttons stay disabled here and are re-enabled only after the ok widget has faded in
        // at the end.
        okButton.enabled = false;

        ShowContent(false);

        panel.gameObject.SetActive(true);
        panel.alpha = 0;
        tweener.Reset();

        AzureSoundManager2D.StopBGM();
        AzureSoundManager2D.PlaySFX("SFX_AnnihilatedAnthem");

        var wind = StartCoroutine(AnimateWindow());
        var title = StartCoroutine(FadeInWidget(gameover, 0.3f, true));

        var t = 0f;
        var dur = tweener.Duration;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            panel.alpha = t / dur;
            yield return null;
        }

        // Waits for the window and title coroutines started above before revealing the labels.
        yield return wind;
        yield return title;
        yield return new WaitForSeconds(0.3f);
        
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        yield return StartCoroutine(FadeInWidget(score, 0.2f, true));
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        yield return StartCoroutine(FadeInWidget(best, 0.2f, true));

        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        yield return StartCoroutine(FadeInWidget(jewelValue, 0.2f, true));
        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
        yield return StartCoroutine(FadeInWidget(expValue, 0.2f, true));
        yield return new WaitForSeconds(0.2f);

        bool disableFB = false;
        
        if (!disableFB) {
            StartCoroutine(FadeInWidget(fb, 0.3f, false));
        }

        yield return StartCoroutine(FadeInWidget(ok, 0.3f, false));

        if (!disableFB) {
            fbButton.enabled = true;
        }

        okButton.enabled = true;
    }

    /// <summary>
    /// Activates the widget and ramps its alpha from 0 to 1 over dur seconds. With scale set, it
    /// also shrinks the widget from 1.3 to 1, so halfway it has alpha 0.5 and scale 1.15.
    /// </summary>
    private IEnumerator FadeInWidget(UIWidget widget, float dur, bool scale) {
        if (!widget.gameObject.activeSelf) {
            widget.gameObject.SetActive(true);
        }
        var start = new Vector3(1.3f, 1.3f, 1f);
        var end = Vector3.one;
        float t = 0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }

            var tDur = t / dur;
            widget.alpha = tDur;
            if (scale) {
                widget.transform.localScale = Vector3.Lerp(start, end, tDur);
            }
            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// Sets score and best from the wave reached and works out the per-wave reward. The score is
    /// Wave - 1, clamped at 0; a new best is saved and reported to both achievements. The gained
    /// amounts come from RewardTable when it has the wave; otherwise every fifth wave gives wave +
    /// 10 of each (wave 10 gives 20 and 20), and any other wave gives 6 exp and 0 jewels. The
    /// labels and totals show CalculateRewards instead, and the gained amounts go to the player
    /// only when gain is true.
    /// </summary>
    public void AdjustScores(bool gain) {
        int wave = DungeonController.Wave - 1;
        if (wave < 0) {
            wave = 0;
        }
        score.text = wave.ToString();
        var prev = Data.LoadDungeonBest();
        if (wave > prev) {
            Data.SaveDungeonBest(wave);
            ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.DungeonConqueror, wave);
            ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.DungeonDominator, wave);
            prev = wave;
        }
        best.text = prev.ToString();

        if (DungeonController.RewardTable.ContainsKey(wave)) {
            gainedExp = DungeonController.RewardTable[wave].Key;
            gainedJewel = DungeonController.RewardTable[wave].Value;
        }
        else if (wave % 5 == 0) {
            gainedExp = wave + 10;
            gainedJewel = wave + 10;
        }
        else {
            gainedExp = 6;
            gainedJewel = 0;
        }
        var reward = DungeonController.CalculateRewards();
        if (gain) {
            player.AddEmerald(gainedJewel);
        }
        jewelValue.text = reward.Value.ToString();
        if (gain) {
            player.AddExp(gainedExp);
        }
        expValue.text = reward.Key.ToString();
        totalExp = reward.Key;
        totalJewel = reward.Value;
    }

    /// <summary>
    /// Moves reviveT toward the duration when showRevive is true, or toward 0 when it is false,
    /// clamping at the end. The panel alpha and tween follow reviveT, and afterwards the panel
    /// stays active only if it is meant to be shown.
    /// </summary>
    private IEnumerator InterpolateRevive() {
        isAnimatingRevive = true;
        revivePanel.gameObject.SetActive(true);
        float dur = reviveTweener.Duration;
        while (showRevive ? (reviveT < dur) : (reviveT > 0)) {
            reviveT += showRevive ? Time.deltaTime : -Time.deltaTime;
            if (showRevive ? reviveT > dur : reviveT < 0) {
                reviveT = showRevive ? dur : 0;
            }
            revivePanel.alpha = reviveT / dur;
            reviveTweener.Interpolate(reviveT);

            yield return null;
        }
        revivePanel.gameObject.SetActive(showRevive);
        isAnimatingRevive = false;
    }
}
