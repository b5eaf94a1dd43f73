/*
 * Runs the thief quest for one hero. A per-hero roll decides success, and on success one resource
 * bounty is drawn from a weighted table. A coroutine then plays the panel sequence: dialog,
 * progress bar, result, reward and tap-to-close. DoQuest settles the same roll and reward without
 * any UI, and then calls ReduceEP(1) on the current ruler. Awake must run before any reward pick,
 * because it builds the list that ApplyReward samples. Start must run before a trigger, because it
 * caches the world and top bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestEventThief : QuestEventModule
{
    /// <summary>
    /// Values passed to AzureRNG.TryChance, keyed by hero ID. A hero ID missing from this table
    /// makes the lookup throw KeyNotFoundException in both DoQuest and StartTrigger.
    /// </summary>
    Dictionary<int, float> SUCCESS_RATE = new Dictionary<int, float>()
    {
        {9, 70f},
        {10, 65f},
        {12, 50f},
        {11, 80f},
        {13, 80f},
        {14, 75f},
        {15, 80f},
        {16, 40f},
        {22, 90f},
        {24, 90f},
        {26, 30f},
        {25, 100f},
    };

    /// <summary>
    /// Each key is how many copies of its Resource go into the rewards list. The keys sum to 100,
    /// so a key reads as a share of picks; for example, the first entry is picked 15 times in 100.
    /// Every Resource here has one of its two values at zero.
    /// </summary>
    readonly List<KeyValuePair<int, Resource>> REWARDS_CHANCE = new List<KeyValuePair<int, Resource>>()
    {
        new KeyValuePair<int, Resource>(15, new Resource(40, 0)),
        new KeyValuePair<int, Resource>(10, new Resource(60, 0)),
        new KeyValuePair<int, Resource>(10, new Resource(80, 0)),
        new KeyValuePair<int, Resource>(10, new Resource(100, 0)),
        new KeyValuePair<int, Resource>(5, new Resource(120, 0)),
        new KeyValuePair<int, Resource>(15, new Resource(0, 40)),
        new KeyValuePair<int, Resource>(10, new Resource(0, 60)),
        new KeyValuePair<int, Resource>(10, new Resource(0, 80)),
        new KeyValuePair<int, Resource>(10, new Resource(0, 100)),
        new KeyValuePair<int, Resource>(5, new Resource(0, 120)),
    };

    public AzureTweener[] tweeners;

    public UISprite reward;
    public UILabel rewardValue;
    public AzureTweener rewardTweener;

    WorldController world;
    TopBarController topBar;

    List<Resource> rewards;

    private void Awake()
    {
        // For example, pair (15, Resource(40, 0)) adds 15 equal entries, giving 100 entries in
        // all, so a uniform index pick follows the weights.
        rewards = new List<Resource>(100);
        foreach (var pair in REWARDS_CHANCE)
            for (int i = 0; i < pair.Key; i++)
                rewards.Add(pair.Value);
    }

    void Start()
    {
        world = WorldController.Instance;
        topBar = FindObjectOfType<TopBarController>();
    }

    public override Coroutine Trigger(int heroID)
    {
        return StartCoroutine(StartTrigger(heroID));
    }

    public Coroutine Show()
    {
        return StartCoroutine(StartShowing());
    }

    IEnumerator StartShowing()
    {
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Reset();

        panel.gameObject.SetActive(true);
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Tween();

        // Fades the panel in over 0.3 s. t is clamped so the last frame sets alpha to exactly 1;
        // at 60 fps this takes about 18 frames.
        float t = 0f;
        const float dur = 0.3f;

        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            panel.alpha = t / dur;
            yield return null;
        }
    }

    public Coroutine Hide()
    {
        return StartCoroutine(StartHiding());
    }

    IEnumerator StartHiding()
    {
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].TweenBack();

        float t = 0f;
        const float dur = 0.3f;

        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            panel.alpha = 1f - t / dur;
            yield return null;
        }

        panel.gameObject.SetActive(false);
    }

    public override bool CanBeTriggered()
    {
        return true;
    }

    /// <summary>
    /// Settles the quest without the panel: one roll, a reward on success, and one EP taken
    /// whatever the outcome.
    /// </summary>
    public override void DoQuest(int heroID)
    {
        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);

        if (success)
            ApplyReward();

        world.GetCurrentRuler().ReduceEP(1);
    }

    Resource ApplyReward()
    {
        Ruler player = world.GetCurrentRuler();
        
        // The reward is added and the world saved right away, before any animation shows it.
        Resource reward = rewards[AzureRNG.PickRandomIndex(rewards.Count)];
        player.AddResourcesNoUpdate(reward);
        world.SaveWorld();

        return reward;
    }

    IEnumerator StartTrigger(int hero)
    {
        heroID = hero;

        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);
        // Read before ApplyReward runs, so AnimateResources later receives the pre-reward total
        // together with the bounty.
        Resource before = world.GetCurrentRuler().TotalResources;
        Resource bounty = success ? ApplyReward() : new Resource(0, 0);

        rewardTweener.gameObject.SetActive(false);
        rewardTweener.Reset();
        
        result.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);

        progressBar.fillAmount = 0f;
        progressBar.color = Color.white;
        progressBar.alpha = 0f;
        icon.alpha = 0f;

        sprite.sprite2D = ZenvonixData.Get2DIllustration(ZenvonixData.UnitDictionary[heroID].Name);

        dialog.text = string.Empty;

        // Runs after the illustration swap, so the previous image can be unloaded if nothing still
        // references it.
        Resources.UnloadUnusedAssets();

        yield return Show();

        AzureSoundManager2D.PlaySFX("SFX_Dialogue");
        yield return ShowDialog(PreDialog, true);

        progressBar.gameObject.SetActive(true);

        yield return FadeWidget(dialog, true, 0.1f);
        yield return FadeWidget(progressBar, false, 0.2f);

        AzureSoundManager2D.PlaySFX("SFX_ChaseBurglar");
        yield return FillBar(1f);

        result.text = success ? "SUCCESSFUL" : "FAILED";
        progressBar.color = success ? Color.white : Color.red;
        if (success)
        {
            successParticle.Play();
            AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
        }
        else
        {
            AzureSoundManager2D.PlaySFX("SFX_FailAnthem");
        }

        result.gameObject.SetActive(true);
        yield return FadeWidget(result, false, 0.3f);

        yield return new WaitForSeconds(0.5f);

        // Not yielded, so the progress-bar fade isn't waited on while the result label fades.
        FadeWidget(progressBar, true, 0.3f);
        yield return FadeWidget(result, true, 0.3f);

        string nextDialog = success ? SuccessDialog[0] : FailedDialog[0];
        dialog.text = NormalizeDialog(nextDialog);
        yield return FadeWidget(dialog, false, 0.1f);

        yield return FadeWidget(icon, true, 0.3f);

        if (success)
        {
            yield return ShowDialog(SuccessDialog);

            // A bounty with gold above zero shows the gold icon and amount; otherwise the stone
            // amount is shown.
            reward.spriteName = bounty.gold > 0 ? "icongold.psd" : "iconstone.psd";
            rewardValue.text = bounty.gold > 0 ? bounty.gold.ToString() : bounty.stone.ToString();
            rewardTweener.gameObject.SetActive(true);
            rewardTweener.Tween();

            AzureSoundManager2D.PlaySFX("SFX_ResourceGet");

            while (rewardTweener.IsTweening)
                yield return null;

            topBar.AnimateResources(before, bounty);
        }
        else
            yield return ShowDialog(FailedDialog);

        // Closes only on a press followed by a release inside this loop, so a release from an
        // earlier press doesn't dismiss the panel.
        bool isTapped = false;
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
                isTapped = true;
            else if (isTapped && Input.GetMouseButtonUp(0))
                break;

            yield return null;
        }

        AzureSoundManager2D.PlaySFX("SFX_DialogueClose");
        yield return Hide();
    }
}
