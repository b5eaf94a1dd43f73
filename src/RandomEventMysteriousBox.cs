/*
 * Runs the leprechaun's box sale. Trigger chains Show, WaitButtonPress, AnimateResult and Hide,
 * waiting on each in turn. The YES/NO buttons reach HandlePressed through RandomEventButton's
 * static event, which either pays the cost or marks a cancel, then sets isClicked to end the wait.
 * A cancel skips the result step but still hides the panel. On purchase, a weighted item pick is
 * revealed under a screen flash, granted to ruler 0 and saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RandomEventMysteriousBox : RandomEventModule
{
    /// <summary>
    /// Compared with gold in CanBeTriggered and subtracted as new Resource(cost, 0) on YES.
    /// </summary>
    const int cost = 50;

    /// <summary>
    /// The weights sum to 100, so each key is a count out of 100 in the expanded list; for example,
    /// {3, 3, 3} comes up 8 times.
    /// </summary>
    readonly List<KeyValuePair<int, int[]>> REWARDS_CHANCE = new List<KeyValuePair<int, int[]>>()
    {
        new KeyValuePair<int, int[]>(15, new int[]{1, 1, 1}),
        new KeyValuePair<int, int[]>(10, new int[]{2, 2, 2}),
        new KeyValuePair<int, int[]>(8, new int[]{3, 3, 3}),
        new KeyValuePair<int, int[]>(15, new int[]{5, 5, 5}),
        new KeyValuePair<int, int[]>(10, new int[]{6, 6, 6}),
        new KeyValuePair<int, int[]>(6, new int[]{7, 7, 7}),
        new KeyValuePair<int, int[]>(10, new int[]{8, 8}),
        new KeyValuePair<int, int[]>(10, new int[]{9, 9}),
        new KeyValuePair<int, int[]>(10, new int[]{10, 10}),
        new KeyValuePair<int, int[]>(6, new int[]{4, 4}),
    };

    public UIPanel panel;
    public UILabel nameLabel, costLabel, description;
    public AzureNGUIAnimation lightAnim;
    public Azure2DLayouter layouter;
    public UISprite[] itemSprites;
    public Collider[] buttons;
    public AzureTweener[] tweeners;
    public UIWidget[] alphaSprites;
    public ParticleSystem particle;
    public UIWidget screenOverlay;

    bool isCanceled;
    bool isClicked;
    /// <summary>
    /// Keeps ActivateButton from attaching HandlePressed twice, and lets DeactivateButton detach
    /// only a handler that is attached.
    /// </summary>
    bool isButtonRegistered = false;

    WorldController world;
    List<int[]> rewards;

    void Awake()
    {
        rewards = new List<int[]>(100);
        foreach (var pair in REWARDS_CHANCE)
            for (int i = 0; i < pair.Key; i++)
                rewards.Add(pair.Value);
    }

    void Start()
    {
        world = WorldController.Instance;
    }

    /// <summary>
    /// Detaches from the static event so it stops calling into this destroyed component.
    /// </summary>
    void OnDestroy()
    {
        DeactivateButton();
    }

    public override bool CanBeTriggered()
    {
        Ruler player = WorldController.Instance.GetRuler(0);
        return player.TotalResources.gold >= cost;
    }

    public override Coroutine Trigger()
    {
        return StartCoroutine(TriggerFlow());
    }

    IEnumerator TriggerFlow()
    {
        yield return StartCoroutine(Show());
        yield return StartCoroutine(WaitButtonPress());
        yield return StartCoroutine(AnimateResult());
        yield return StartCoroutine(Hide());
    }

    IEnumerator Show()
    {
        // set initial state
        nameLabel.text = "LEPRECHAUN";        
        costLabel.text = cost.ToString();
        description.text = "I have a mysterious gift box for sale.\nDo you want to buy it?";
        for (int i = 0; i < itemSprites.Length; i++)
            itemSprites[i].gameObject.SetActive(false);
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Reset();
        
        panel.gameObject.SetActive(true);
        AzureSoundManager2D.PlaySFX("SFX_Dialogue");
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].Tween();

        // With a 0.001 s duration, the first frame's deltaTime normally exceeds it, so t clamps
        // and the widgets reach alpha 1 at once.
        StartCoroutine(FadeAlphaWidgets(false, 0.001f));
        float t = 0f;
        // The panel fade follows the first tweener's duration, so tweeners must not be empty.
        float dur = tweeners[0].Duration;

        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            panel.alpha = t / dur;
            yield return null;
        }

        lightAnim.gameObject.SetActive(true);

        // Cleared because the previous run left it true; otherwise WaitButtonPress would end
        // immediately.
        isClicked = false;
    }

    IEnumerator WaitButtonPress()
    {
        ActivateButton();
        while (!isClicked)
            yield return null;
        DeactivateButton();
    }

    IEnumerator FadeAlphaWidgets(bool fade, float dur)
    {
        float t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;


            float a = fade ? 1f - t / dur : t / dur;
            for (int i = 0; i < alphaSprites.Length; i++)
                alphaSprites[i].alpha = a;

            yield return null;
        }
    }

    IEnumerator AnimateResult()
    {
        // A NO press ends this step at once, and Hide still runs afterwards.
        if (isCanceled)
            yield break;

        particle.Play();
        AzureSoundManager2D.PlaySFX("SFX_Chest");

        StartCoroutine(FadeAlphaWidgets(true, 0.25f));
        lightAnim.gameObject.SetActive(false);


        yield return new WaitForSeconds(particle.duration * 0.5f);

        // The overlay reaches full alpha before the reward sprites change and fades out only
        // afterwards, so the swap happens under full cover.
        yield return StartCoroutine(FlashScreen(true, 0.25f));



        description.text = "Thank you for your patronage.";
        // The int overload excludes the upper bound, giving an index from 0 to 99.
        int rewardIndex = Random.Range(0, rewards.Count);
        int[] reward = rewards[rewardIndex];
        for (int i = 0; i < itemSprites.Length; i++)
        {
            bool enable = i < reward.Length;
            itemSprites[i].gameObject.SetActive(enable);
            if (enable)
                itemSprites[i].spriteName = ZenvonixData.ItemDictionary[reward[i]].Name;
        }
        layouter.ApplyLayout();




        AzureSoundManager2D.PlaySFX("SFX_RewardItem");

        Ruler player = world.GetRuler(0);
        // Each ID is added separately, so {1, 1, 1} gives three of item 1, and the world is saved
        // after all of them.
        for (int i = 0; i < reward.Length; i++)
            player.AddItem(reward[i]);

        world.SaveWorld();

        yield return StartCoroutine(FlashScreen(false, 0.25f));
        




        // WAIT TAP
        bool isTapped = false;
        // Needs a press and a later release, both inside this loop, before moving on.
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
                isTapped = true;

            else if (Input.GetMouseButtonUp(0) && isTapped)
                break;

            yield return null;
        }


        AzureSoundManager2D.PlaySFX("SFX_Assign");
    }

    IEnumerator Hide()
    {
        for (int i = 0; i < tweeners.Length; i++)
            tweeners[i].TweenBack();

        AzureSoundManager2D.PlaySFX("SFX_DialogueClose");

        float t = 0f;
        float dur = tweeners[0].Duration;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            panel.alpha = 1f - t / dur;
            yield return null;
        }

        // After the alpha fade, waits for the last tweener too before deactivating the panel.
        while (tweeners[tweeners.Length - 1].IsTweening)
            yield return null;
     
        panel.gameObject.SetActive(false);
        
        yield break;
    }

    IEnumerator FlashScreen(bool on, float dur)
    {
        float t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            screenOverlay.alpha = on ? (t / dur) : 1f - (t / dur);
            yield return null;
        }
    }

    // BUTTON METHODS

    void HandlePressed(RandomEventButton.ACTION action)
    {
        switch (action)
        {
            case RandomEventButton.ACTION.YES:
                isCanceled = false;
                // The cost is deducted on the press itself, before any box animation plays.
                world.GetRuler(0).TotalResources -= new Resource(cost, 0);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                break;


            case RandomEventButton.ACTION.NO:
                isCanceled = true;
                break;
        }

        // Set for both choices, which ends the WaitButtonPress loop.
        isClicked = true;
    }

    void ActivateButton()
    {
        if (!isButtonRegistered)
        {
            RandomEventButton.Pressed += HandlePressed;
            isButtonRegistered = true;

            for (int i = 0; i < buttons.Length; i++)
                buttons[i].enabled = true;

        }
    }

    void DeactivateButton()
    {
        if (isButtonRegistered)
        {
            RandomEventButton.Pressed -= HandlePressed;
            isButtonRegistered = false;
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].enabled = false;
        }
    }
}
