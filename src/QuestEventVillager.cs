/*
 * Runs the villager quest for one hero. A per-hero roll decides success, and on success a weighted
 * table picks an array of item IDs, which are granted and saved before the panel opens. The
 * coroutine then plays dialog, progress bar and result, shows one slot per granted item with
 * staggered tweens, and waits for a tap before hiding. DoQuest settles the same roll and reward
 * without UI and calls ReduceEP(1). Awake builds the weighted list and Start caches the world, and
 * both must run before a trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestEventVillager : QuestEventModule
{
    /// <summary>
    /// Values passed to AzureRNG.TryChance by hero ID. An ID missing here throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<int, float> SUCCESS_RATE = new Dictionary<int, float>()
    {
        {9, 70f},
        {10, 70f},
        {12, 80f},
        {11, 80f},
        {13, 40f},
        {14, 55f},
        {15, 95f},
        {16, 85f},
        {24, 50f},
    };

    /// <summary>
    /// Weights paired with item ID arrays. The weights sum to 102, so the expanded list holds 102
    /// entries; for example, {11} comes up 2 times in 102 and {1, 1, 1} comes up 15 times. Each
    /// array lists every item granted.
    /// </summary>
    readonly List<KeyValuePair<int, int[]>> REWARDS_CHANCE = new List<KeyValuePair<int, int[]>>()
    {
        new KeyValuePair<int, int[]>(15, new int[]{1, 1, 1}),
        new KeyValuePair<int, int[]>(10, new int[]{2, 2}),
        new KeyValuePair<int, int[]>(5, new int[]{3}),
        new KeyValuePair<int, int[]>(13, new int[]{5, 5, 5}),
        new KeyValuePair<int, int[]>(10, new int[]{6, 6}),
        new KeyValuePair<int, int[]>(5, new int[]{7}),
        new KeyValuePair<int, int[]>(13, new int[]{8, 8}),
        new KeyValuePair<int, int[]>(13, new int[]{9, 9}),
        new KeyValuePair<int, int[]>(13, new int[]{10, 10}),
        new KeyValuePair<int, int[]>(3, new int[]{4}),
        new KeyValuePair<int, int[]>(2, new int[]{11}),
    };

    public AzureTweener[] tweeners;

    public Azure2DLayouter layouter;
    public UISprite[] rewards;
    public AzureTweener[] rewardTweeners;

    WorldController world;

    List<int[]> itemRewards;

    private void Awake()
    {
        // Capacity 100 is only a starting size, and the list grows to 102 entries. Entries
        // reference the same array instances as the table.
        itemRewards = new List<int[]>(100);
        foreach (var pair in REWARDS_CHANCE)
            for (int i = 0; i < pair.Key; i++)
                itemRewards.Add(pair.Value);
    }

    private void Start()
    {
        world = WorldController.Instance;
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

        // Panel alpha rises over 0.3 s, with t clamped so the final frame reaches exactly 1.
        // StartHiding mirrors this and deactivates the panel only at alpha 0.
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

    /// <summary>
    /// Offered only while WorldController reports the player's turn.
    /// </summary>
    public override bool CanBeTriggered()
    {
        return world.IsPlayerTurn;
    }

    public override void DoQuest(int heroID)
    {
        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);

        if (success)
            ApplyReward();

        world.GetCurrentRuler().ReduceEP(1);
    }

    /// <summary>
    /// Adds each ID in the picked array one at a time, so {1, 1, 1} grants three of item 1. It then
    /// saves the world and returns the array for display.
    /// </summary>
    int[] ApplyReward()
    {
        Ruler player = world.GetCurrentRuler();
        
        int[] indices = itemRewards[AzureRNG.PickRandomIndex(itemRewards.Count)];
        for (int i = 0; i < indices.Length; i++)
            player.AddItem(indices[i]);

        world.SaveWorld();

        return indices;
    }

    IEnumerator StartTrigger(int hero)
    {
        heroID = hero;

        bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);
        // On failure, items stays null and is read only in the success branch.
        int[] items = success ? ApplyReward() : null;

        // Every reward slot is hidden and reset, so slots from an earlier run don't show.
        for (int i = 0; i < rewardTweeners.Length; i++)
        {
            rewardTweeners[i].gameObject.SetActive(false);
            rewardTweeners[i].Reset();
        }
        
        result.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(false);

        progressBar.fillAmount = 0f;
        progressBar.color = Color.white;
        progressBar.alpha = 0f;
        icon.alpha = 0f;

        sprite.sprite2D = ZenvonixData.Get2DIllustration(ZenvonixData.UnitDictionary[heroID].Name);

        dialog.text = string.Empty;

        Resources.UnloadUnusedAssets();

        yield return Show();

        AzureSoundManager2D.PlaySFX("SFX_Dialogue");
        yield return ShowDialog(PreDialog, true);

        progressBar.gameObject.SetActive(true);

        yield return FadeWidget(dialog, true, 0.1f);
        yield return FadeWidget(progressBar, false, 0.2f);

        AzureSoundManager2D.PlaySFX("SFX_VillageBuild");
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

        FadeWidget(progressBar, true, 0.3f);
        yield return FadeWidget(result, true, 0.3f);

        dialog.text = success ? SuccessDialog[0] : FailedDialog[0];
        yield return FadeWidget(dialog, false, 0.1f);

        yield return FadeWidget(icon, true, 0.3f);

        if (success)
        {
            yield return ShowDialog(SuccessDialog);

            // Slots below the item count get that item's sprite and are shown, and the rest are
            // hidden before the layouter arranges them. A 2-item reward shows slots 0 and 1.
            for (int i = 0; i < rewards.Length; i++)
            {
                if (i < items.Length)
                {
                    rewards[i].spriteName = ZenvonixData.ItemDictionary[items[i]].Name;
                    rewardTweeners[i].gameObject.SetActive(true);
                }
                else
                    rewardTweeners[i].gameObject.SetActive(false);
            }
            layouter.ApplyLayout();

            // Tweens start 0.1 s apart, each with its own reward sound.
            for (int i = 0; i < items.Length; i++)
            {
                rewardTweeners[i].Tween();
                AzureSoundManager2D.PlaySFX("SFX_RewardItem");
                yield return new WaitForSeconds(0.1f);
            }

            // Waits on the last tweener in the array before the tap wait.
            while (rewardTweeners[rewardTweeners.Length - 1].IsTweening)
                yield return null;
        }
        else
            yield return ShowDialog(FailedDialog);

        // Needs a fresh press and then a release inside this loop before closing.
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
