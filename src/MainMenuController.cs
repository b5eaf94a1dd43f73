/*
 * Coordinates the main menu scene: once loading ends it plays the menu music, subscribes to the
 * static button, jewel-store and menu-shown events, and grants any saved campaign reward. It then
 * starts the tutorial, opens the PVP screen, or runs the unlock, ad, notification and event-panel
 * sequence. A single coroutine at a time handles each button action: it hides the menu held in
 * lastShownGUI, fades a shared background in or out, and shows the next menu, waiting on the
 * Coroutine each Show or Hide returns. lastShownGUI is kept in step by these handlers and by
 * MenuShown events from the menus themselves. Background fading runs in one coroutine whose
 * direction follows shouldShowBackground each frame, so show and hide requests can reverse a fade
 * midway.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MainMenu/MainMenuController")]
public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Background layouts for ShowBackground; NONE means no background is requested and is the
    /// value HideBackground resets to.
    /// </summary>
    public enum BACKGROUND
    {
        NONE,
        SHOP,
        BAR,
        PLAIN,
        DARK,
    }

    // Controllers
    private PlayerController playerController;
    private RankInfoController rankController;
    private ShopJewelController shopJewelController;
    private ShopChestController shopChestController;
    private ShopFusionController shopFusionController;
    private ShopFusionSpecialController specialFusionController;
    private ShopFusionHelpController shopFusionHelpController;
    private ShopController shopController;
    private SelectHeroController selectHeroController;
    /// <summary>
    /// Menu currently treated as open. The button handlers set it before each Show, HandleMenuShown
    /// updates it, and it is hidden first when another full menu opens.
    /// </summary>
    private MainMenuGUIController lastShownGUI;
    private MainEquipmentMenuController mainEquipController;
    private SelectMapController mapController;
    private BattleTopController battleTopController;
    private OpenBoxController openBoxController;
    private SelectUnitDungeonController dungeonController;
    private AchievementController achievementController;
    private CreditsController creditsController;
    private PVPController pvpController;
    private MainMenuNotifController menuNotifController;
    private MainMenuPopupController popupController;
    private MainMenuEventPanelController eventController;
    /// <summary>
    /// Optional ad component: every use below checks it for null first, so a scene without it skips
    /// the ad calls.
    /// </summary>
    private AzureAdMobAds admob;

    // decoration
    public UIPanel backgroundPanel;
    public AzureTweener backgroundTweener;
    public UISprite longBackground;
    public GameObject darkTransparentBackground;
    public GameObject plainBackground;

    /// <summary>
    /// True while InterpolateBackground runs, so Show/HideBackground only change the fade direction
    /// instead of starting a second fade.
    /// </summary>
    private bool isBackgroundAnimating;
    /// <summary>
    /// Direction of the background fade, read every frame by InterpolateBackground.
    /// </summary>
    private bool shouldShowBackground;
    /// <summary>
    /// Fade position in seconds, kept between 0 and the tweener's Duration across runs; the panel
    /// alpha is this value divided by Duration.
    /// </summary>
    private float backgroundT;
    /// <summary>
    /// Last layout requested, so a repeated ShowBackground with the same value does nothing.
    /// </summary>
    private BACKGROUND lastBackground = BACKGROUND.NONE;

    /// <summary>
    /// Looks up each collaborating controller in the scene once; a lookup that finds nothing leaves
    /// its field null.
    /// </summary>
    private void Awake()
    {
        // Fill all controllers
        if (!rankController)
        {
            rankController = FindObjectOfType<RankInfoController>();
        }

        if (!playerController)
        {
            playerController = FindObjectOfType<PlayerController>();
        }

        if (!shopJewelController)
        {
            shopJewelController = FindObjectOfType<ShopJewelController>();
        }

        if (!shopChestController)
        {
            shopChestController = FindObjectOfType<ShopChestController>();
        }

        if (!shopController)
        {
            shopController = FindObjectOfType<ShopController>();
        }

        if (!selectHeroController)
        {
            selectHeroController = FindObjectOfType<SelectHeroController>();
        }

        if (!mainEquipController)
        {
            mainEquipController = FindObjectOfType<MainEquipmentMenuController>();
        }

        if (!mapController)
        {
            mapController = FindObjectOfType<SelectMapController>();
        }

        if (!battleTopController)
        {
            battleTopController = FindObjectOfType<BattleTopController>();
        }

        if (!openBoxController)
        {
            openBoxController = FindObjectOfType<OpenBoxController>();
        }

        if (!shopFusionController)
        {
            shopFusionController = FindObjectOfType<ShopFusionController>();
        }

        if (!shopFusionHelpController)
        {
            shopFusionHelpController = FindObjectOfType<ShopFusionHelpController>();
        }

        if (!dungeonController)
        {
            dungeonController = FindObjectOfType<SelectUnitDungeonController>();
        }

        if (!achievementController)
        {
            achievementController = FindObjectOfType<AchievementController>();
        }

        if (!creditsController)
        {
            creditsController = FindObjectOfType<CreditsController>();
        }

        if (!pvpController)
        {
            pvpController = FindObjectOfType<PVPController>();
        }

        if (!menuNotifController)
        {
            menuNotifController = FindObjectOfType<MainMenuNotifController>();
        }

        if (!popupController)
        {
            popupController = FindObjectOfType<MainMenuPopupController>();
        }

        if (!eventController)
        {
            eventController = FindObjectOfType<MainMenuEventPanelController>();
        }

        if (!specialFusionController)
        {
            specialFusionController = FindObjectOfType<ShopFusionSpecialController>();
        }

        admob = FindObjectOfType<AzureAdMobAds>();
    }

    /// <summary>
    /// The three events are static, so the handlers must be removed here or a destroyed controller
    /// would stay subscribed after the scene is unloaded.
    /// </summary>
    private void OnDestroy()
    {
        MainMenuButton.Pressed -= HandlePressed;
        NotEnoughJewelController.JewelStoreRequest -= HandleJewelStoreRequest;
        MainMenuGUIController.MenuShown -= HandleMenuShown;
    }

    /*
	 * Do all initialization in here
	 * */
    IEnumerator Start()
    {
        // Everything below waits for the loading screen to end, so rewards, notifications and
        // button handling only begin once loading is finished.
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        AzureSoundManager2D.PlayBGM("Zenvonix - Main Menu");
        AzureSoundManager2D.SetBGMVolume(1f, 1f);

        // Handlers are attached only now, after loading, and removed in OnDestroy; presses made
        // before this point are not handled.
        MainMenuButton.Pressed += HandlePressed;
        NotEnoughJewelController.JewelStoreRequest += HandleJewelStoreRequest;
        MainMenuGUIController.MenuShown += HandleMenuShown;

        // Check if the player just finished a campaign
        CampaignReward reward = Data.LoadCampaignReward();
        // A saved reward is granted before any notification, so the level-up waits queued in
        // ClaimRewards are already in the notifier's list when CheckAndShowNotif runs.
        if (reward != null)
        {
            yield return StartCoroutine(ClaimRewards(reward));
        }
        
        if (Data.IsFinishedTutorial())
        {
            // ShouldGoToPVP opens the PVP screen directly with the music lowered and skips the
            // unlock check, interstitial ad, notifications and event panel.
            if (Communicator.ShouldGoToPVP)
            {
                pvpController.Show();
                AzureSoundManager2D.SetBGMVolume(0.4f, true);
                lastShownGUI = pvpController;
            }
            else
            {
                Data.TryUnlock();
                if (admob)
                {
                    admob.ShowInterstitial();
                }

                // Notifications finish before the event panel opens; Trigger returns null once the
                // panel has been shown, which makes the last yield wait only one frame.
                yield return menuNotifController.CheckAndShowNotif();
                yield return eventController.Trigger();
            }
        }
        else
        {
            TutorialController.Begin();
        }
    }

    /// <summary>
    /// Grants the stored campaign reward after a one-second pause, then hands the level-up and
    /// rank-panel waits to the notification controller. Its RunRoutines waits on them before
    /// showing any notification.
    /// </summary>
    IEnumerator ClaimRewards(CampaignReward reward)
    {
        yield return new WaitForSeconds(1f);

        // Add jewel
        playerController.AddEmerald(reward.Jewel);

        // Add Experience
        playerController.AddExp(reward.GP);

        // Add open box
        int[] ids = new int[reward.Boxes.Length];
        // Each reward box is opened in order, and the ids it returns are stored at the matching
        // index of ids.
        for (int i = 0; i < reward.Boxes.Length; i++)
        {
            ids[i] = playerController.OpenEquipmentBox(reward.Boxes[i]);
        }
        // The saved reward is deleted only after the jewels, the experience and every box have
        // been granted.
        Data.DeleteCampaignReward();

        yield return new WaitForSeconds(1f);
        
        // Level up logic
        menuNotifController.AddRoutines(rankController.TryLevelUp());
        // One frame passes between queuing the level-up coroutine and starting WaitRankInfo, which
        // then waits for the rank panel to be inactive. Both are queued as waits, so notifications
        // start only after both have finished.
        yield return null;
        menuNotifController.AddRoutines(StartCoroutine(WaitRankInfo()));
    }
    
    /// <summary>
    /// A shown menu becomes current. A hidden menu clears lastShownGUI only if it is still the
    /// current one, so a late hide of an older menu cannot clear a newer one.
    /// </summary>
    void HandleMenuShown(MainMenuGUIController menu, bool shown)
    {
        if (shown)
        {
            if (lastShownGUI != menu)
            {
                lastShownGUI = menu;
            }
        }
        else
        {
            if (lastShownGUI == menu)
            {
                lastShownGUI = null;
            }
        }
    }

    /// <summary>
    /// Opens the jewel shop when a not-enough-jewel prompt asks for it, and does nothing if the
    /// shop is already current. Unlike the SHOW_SHOP_JEWEL path, the previous menu's Hide is not
    /// awaited here, so both animations run together.
    /// </summary>
    private void HandleJewelStoreRequest()
    {
        if (lastShownGUI == shopJewelController)
        {
            return;
        }

        if (lastShownGUI != null)
        {
            lastShownGUI.Hide();
        }

        ShowBackground(BACKGROUND.SHOP);
        shopJewelController.Show();
        lastShownGUI = shopJewelController;
    }

    /// <summary>
    /// Finishes on the first frame the rank panel is inactive, or at once if it already is.
    /// </summary>
    IEnumerator WaitRankInfo()
    {
        while (rankController.panel.gameObject.activeSelf)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Set for the whole run of HandlePressedButton. HandlePressed drops any press that arrives
    /// while it is true, including presses made during every awaited animation.
    /// </summary>
    bool isHandlingButton;
    // Handle pressed actions
    private IEnumerator HandlePressedButton(MainMenuButton.ACTION action)
    {
        isHandlingButton = true;

        // The first switch only sets the banner ad. Closing select-hero, achievements, credits or
        // battle-top shows it. Closing the shop shows it only at the shop's top page, where that
        // press closes the shop. RANK_INFO leaves it unchanged, and every other action hides it.
        switch (action)
        {
            case MainMenuButton.ACTION.RANK_INFO:
                {
                    break;
                }
            case MainMenuButton.ACTION.HIDE_SHOP:
                {
                    if (shopController.IsTop && admob)
                    {
                        admob.ShowBanner();
                    }
                    break;
                }
            case MainMenuButton.ACTION.HIDE_SELECT_HERO:
            case MainMenuButton.ACTION.HIDE_ACHIEVEMENT:
            case MainMenuButton.ACTION.HIDE_CREDITS:
            case MainMenuButton.ACTION.HIDE_BATTLE_TOP:
                {
                    if (admob)
                    {
                        admob.ShowBanner();
                    }
                    break;
                }
            default:
                {
                    if (admob)
                    {
                        admob.HideBanner();
                    }
                    break;
                }
        }


        // The second switch performs the screen change. Opening a full menu usually awaits the
        // previous menu's Hide, then requests the background, sets lastShownGUI and awaits the new
        // Show, so the old menu is gone before the new one appears.
        switch (action)
        {
            case MainMenuButton.ACTION.RANK_INFO:
                {
                    // Handle rank animation
                    yield return rankController.Show();
                    break;
                }
            case MainMenuButton.ACTION.CLOSE_RANK_INFO:
                {
                    yield return rankController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_SHOP_JEWEL:
                {
                    // Pressing again while the jewel shop is current does nothing, so its Show
                    // animation is not replayed.
                    if (lastShownGUI != shopJewelController)
                    {
                        if (lastShownGUI != null)
                        {
                            yield return lastShownGUI.Hide();
                        }

                        ShowBackground(BACKGROUND.SHOP);
                        lastShownGUI = shopJewelController;
                        yield return shopJewelController.Show();
                    }
                    break;
                }
            case MainMenuButton.ACTION.HIDE_SHOP_JEWEL:
                {
                    // The background fade and the shop's hide animation run together; lastShownGUI
                    // is cleared first so no later action tries to hide the shop again.
                    HideBackground();
                    lastShownGUI = null;
                    yield return shopJewelController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_SHOP_CHEST:
                {
                    if (lastShownGUI != null)
                    {
                        yield return lastShownGUI.Hide();
                    }

                    ShowBackground(BACKGROUND.SHOP);
                    lastShownGUI = shopChestController;
                    yield return shopChestController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_SHOP_CHEST:
                {
                    HideBackground();
                    lastShownGUI = null;
                    yield return shopChestController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_FUSION:
                {
                    // Fusion opens from inside the shop, so the shop itself is hidden rather than
                    // lastShownGUI; the safe variant differs only in the SetSafe flag.
                    ShowBackground(BACKGROUND.SHOP);
                    yield return shopController.Hide();
                    shopFusionController.SetSafe(false);
                    lastShownGUI = shopFusionController;
                    yield return shopFusionController.Show();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_FUSION_SAFE:
                {
                    ShowBackground(BACKGROUND.SHOP);
                    yield return shopController.Hide();
                    shopFusionController.SetSafe(true);
                    lastShownGUI = shopFusionController;
                    yield return shopFusionController.Show();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_FUSION_SPECIAL:
                {
                    ShowBackground(BACKGROUND.SHOP);
                    yield return shopController.Hide();
                    lastShownGUI = specialFusionController;
                    yield return specialFusionController.Show();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_FUSION_HELP:
                {
                    // Help opens over the fusion screen without touching the background or
                    // lastShownGUI.
                    yield return shopFusionHelpController.Show();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_FUSION_MENU:
                {
                    yield return shopController.ShowFusion();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_FUSION:
                {
                    // Closing fusion returns to the shop page and makes the shop current again.
                    yield return shopFusionController.Hide();
                    ShowBackground(BACKGROUND.SHOP);
                    lastShownGUI = shopController;
                    yield return shopController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_FUSION_SPECIAL:
                {
                    yield return specialFusionController.Hide();
                    ShowBackground(BACKGROUND.SHOP);
                    lastShownGUI = shopController;
                    yield return shopController.Show();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_SHOP:
                {
                    if (lastShownGUI != shopController)
                    {
                        if (lastShownGUI != null)
                        {
                            yield return lastShownGUI.Hide();
                        }

                        ShowBackground(BACKGROUND.SHOP);
                        lastShownGUI = shopController;
                        yield return shopController.Show();
                    }
                    break;
                }
            case MainMenuButton.ACTION.HIDE_SHOP:
                {
                    // From the shop's top page this closes the shop and fades the background out;
                    // from a sub-page it only goes back to the top page.
                    if (shopController.IsTop)
                    {
                        HideBackground();
                        lastShownGUI = null;
                        yield return shopController.Hide();
                    }
                    else
                    {
                        yield return shopController.ShowTop();
                    }
                    break;
                }
            case MainMenuButton.ACTION.SHOW_SELECT_HERO:
                {
                    // Music drops to 0.4 while hero select is open and returns to 1 when it
                    // closes; battle-top, achievements and PVP use the same pair of volumes.
                    AzureSoundManager2D.SetBGMVolume(0.4f, true);
                    yield return selectHeroController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_SELECT_HERO:
                {
                    AzureSoundManager2D.SetBGMVolume(1f, true);
                    yield return selectHeroController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_EQUIPMENT:
                {
                    // The equipment, achievement and credits show and hide calls are not awaited,
                    // so the handler finishes at once for them.
                    mainEquipController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_EQUIPMENT:
                {
                    mainEquipController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_MAPS:
                {
                    // The previous menu is hidden, but lastShownGUI is not reassigned here, so the
                    // maps screen does not become the current menu.
                    if (lastShownGUI != null)
                    {
                        yield return lastShownGUI.Hide();
                    }

                    yield return mapController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_MAPS:
                {
                    // Hide may return null. Only when it returns a coroutine does the menu wait
                    // for it and then go back to battle-top with the shop background and lowered
                    // music.
                    Coroutine c = mapController.Hide();
                    if (c != null)
                    {
                        yield return c;
                        ShowBackground(BACKGROUND.SHOP);
                        AzureSoundManager2D.SetBGMVolume(0.4f, true);
                        lastShownGUI = battleTopController;
                        yield return battleTopController.Show();
                    }

                    break;
                }
            case MainMenuButton.ACTION.SHOW_BATTLE_TOP:
                {
                    ShowBackground(BACKGROUND.SHOP);
                    AzureSoundManager2D.SetBGMVolume(0.4f, true);
                    lastShownGUI = battleTopController;
                    yield return battleTopController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_BATTLE_TOP:
                {
                    HideBackground();
                    AzureSoundManager2D.SetBGMVolume(1f, true);
                    lastShownGUI = null;
                    yield return battleTopController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.SHOW_UNLOCK_DUNGEON:
                {
                    yield return battleTopController.ShowUnlock();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_UNLOCK_DUNGEON:
                {
                    yield return battleTopController.HideUnlock();
                    break;
                }
            case MainMenuButton.ACTION.UNLOCK_DUNGEON:
                {
                    // Costs 35 sapphire, and the balance is checked before anything changes. The
                    // dungeon stage is unlocked and the stored unlocked-map list that CheckNewMap
                    // reads is cleared before the sapphire is taken and the unlock animation is
                    // awaited. Without enough sapphire, the not-enough-jewel prompt is shown
                    // instead.
                    if (playerController.CanReduceSapphire(35))
                    {
                        Data.UnlockStage(ZenvonixConstants.STAGES.DUNGEON);
                        Data.ClearUnlockedMap();
                        playerController.ReduceSapphire(35);
                        yield return battleTopController.Unlock();
                    }
                    else
                    {
                        NotEnoughJewelController.Show();
                    }
                    break;
                }
            case MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON:
                {
                    // The dungeon screen is shown before the previous menu is hidden, while the
                    // background fades out; lastShownGUI still points at the hidden menu.
                    HideBackground();
                    dungeonController.Show();

                    if (lastShownGUI != null)
                    {
                        yield return lastShownGUI.Hide();
                    }

                    break;
                }
            case MainMenuButton.ACTION.HIDE_ASSEMBLE_DUNGEON:
                {
                    // Returns to battle-top without awaiting its Show animation.
                    dungeonController.Hide();
                    ShowBackground(BACKGROUND.SHOP);
                    battleTopController.Show();
                    lastShownGUI = battleTopController;
                    break;
                }
            case MainMenuButton.ACTION.SHOW_ACHIEVEMENT:
                {
                    // DARK keeps only the dark transparent layer, without the long background.
                    ShowBackground(BACKGROUND.DARK);
                    achievementController.Show();
                    AzureSoundManager2D.SetBGMVolume(0.4f, true);
                    lastShownGUI = achievementController;
                    break;
                }
            case MainMenuButton.ACTION.HIDE_ACHIEVEMENT:
                {
                    HideBackground();
                    achievementController.Hide();
                    AzureSoundManager2D.SetBGMVolume(1f, true);
                    break;
                }
            case MainMenuButton.ACTION.SHOW_CREDITS:
                {
                    creditsController.Show();
                    break;
                }
            case MainMenuButton.ACTION.HIDE_CREDITS:
                {
                    creditsController.Hide();
                    break;
                }
            case MainMenuButton.ACTION.FREE_JEWEL:
                {
                    break;
                }
            case MainMenuButton.ACTION.FB_LIKE_CONFIRM_SHOW:
                {
                    break;
                }
            case MainMenuButton.ACTION.FB_LIKE_CONFIRM_HIDE:
                {
                    break;
                }
            case MainMenuButton.ACTION.FB_LIKE_REDIRECT:
                {
                    // Data.ShouldLike gates the external page; the like is saved before
                    // Application.OpenURL opens the page in the browser.
                    if (Data.ShouldLike())
                    {
                        Data.SaveLike();
                        Application.OpenURL("https://www.facebook.com/plugins/likebox.php?href=https%3A%2F%2Fwww.facebook.com%2FExampleGamePage&width&height=590&colorscheme=light&show_faces=true&header=true&stream=true&show_border=true");
                    }
                    break;
                }
            case MainMenuButton.ACTION.PVP_SHOW:
                {
                    // Same PVP opening as the one Start uses when ShouldGoToPVP is set.
                    pvpController.Show();
                    AzureSoundManager2D.SetBGMVolume(0.4f, true);
                    lastShownGUI = pvpController;
                    break;
                }
            case MainMenuButton.ACTION.PVP_CLOSE:
                {
                    pvpController.Hide();
                    AzureSoundManager2D.SetBGMVolume(1f, true);
                    break;
                }
            // Test grant: 1000 experience, emerald and sapphire, one box of each index from 1 to
            // 5, and one victory on each of the twelve stages.
            case MainMenuButton.ACTION.DEBUG_GETGP:
                {
                    // Add Experience
                    playerController.AddExp(1000);

                    // Add jewel
                    playerController.AddEmerald(1000);

                    // Add jewel
                    playerController.AddSapphire(1000);

                    // Add open box
                    playerController.OpenEquipmentBox(1);
                    playerController.OpenEquipmentBox(2);
                    playerController.OpenEquipmentBox(3);
                    playerController.OpenEquipmentBox(4);
                    playerController.OpenEquipmentBox(5);

                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE1);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE2);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE3);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE4);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE5);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE6);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE7);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE8);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE9);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE10);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE11);
                    Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE12);
                    break;
                }
            case MainMenuButton.ACTION.DEBUG_GETJEWEL:
                {
                    // Add Emerald
                    playerController.AddEmerald(1000);
                    break;
                }
        }

        // Cleared only after the awaited steps finish, so the next press can be handled.
        isHandlingButton = false;
    }

    private void HandlePressed(MainMenuButton.ACTION action)
    {
        // Presses that arrive while a previous action's coroutine is running are ignored, not
        // queued.
        if (!isHandlingButton)
        {
            StartCoroutine(HandlePressedButton(action));
        }
    }


    /// <summary>
    /// Requests a fade-in and switches the layers for the given layout. A fade already in progress
    /// is reused: its loop reads shouldShowBackground each frame and turns around. For example,
    /// with Duration 0.4 and a fade-out that has reached 0.1 seconds, the fade-in takes 0.3
    /// seconds. Asking again for the current layout returns early.
    /// </summary>
    public void ShowBackground(BACKGROUND bgr)
    {
        if (lastBackground == bgr)
        {
            return;
        }

        shouldShowBackground = true;
        if (!isBackgroundAnimating)
        {
            StartCoroutine(InterpolateBackground());
        }
        switch (bgr)
        {
            // BAR and SHOP enable the same layers; NONE matches no case and leaves the layers as
            // they are.
            case BACKGROUND.BAR:
                {
                    longBackground.gameObject.SetActive(true);
                    darkTransparentBackground.SetActive(true);
                    plainBackground.SetActive(false);
                    break;
                }
            case BACKGROUND.SHOP:
                {
                    longBackground.gameObject.SetActive(true);
                    darkTransparentBackground.SetActive(true);
                    plainBackground.SetActive(false);
                    break;
                }
            case BACKGROUND.PLAIN:
                {
                    longBackground.gameObject.SetActive(false);
                    darkTransparentBackground.SetActive(false);
                    plainBackground.SetActive(true);
                    break;
                }
            case BACKGROUND.DARK:
                {
                    longBackground.gameObject.SetActive(false);
                    darkTransparentBackground.SetActive(true);
                    plainBackground.SetActive(false);
                    break;
                }
        }

        lastBackground = bgr;
    }
    
    /// <summary>
    /// Starts or reverses the fade-out. Resetting lastBackground to NONE lets the next
    /// ShowBackground run even when it asks for the previous layout.
    /// </summary>
    public void HideBackground()
    {
        shouldShowBackground = false;
        if (!isBackgroundAnimating)
        {
            StartCoroutine(InterpolateBackground());
        }
        lastBackground = BACKGROUND.NONE;
    }

    /// <summary>
    /// Moves backgroundT toward Duration or 0 by each frame's deltaTime, sets the panel alpha to
    /// backgroundT / Duration and drives the tweener to the same time. Example: Duration 0.5,
    /// backgroundT 0.48 and deltaTime 0.033 give 0.513, which is clamped to 0.5 for alpha 1. The
    /// panel is activated first so a fade-in is visible, and it stays active at the end only if the
    /// final direction is show.
    /// </summary>
    IEnumerator InterpolateBackground()
    {
        isBackgroundAnimating = true;
        float dur = backgroundTweener.Duration;
        backgroundPanel.gameObject.SetActive(true);
        // If the target is already reached, the loop body is skipped and only the final panel
        // state is set.
        while (shouldShowBackground ? (backgroundT < dur) : (backgroundT > 0f))
        {
            backgroundT += (shouldShowBackground ? Time.deltaTime : -Time.deltaTime);


            if (shouldShowBackground ? backgroundT > dur : backgroundT < 0f)
            {
                backgroundT = shouldShowBackground ? dur : 0f;
            }

            backgroundPanel.alpha = backgroundT / dur;
            backgroundTweener.Interpolate(backgroundT);
            
            yield return null;
        }

        backgroundPanel.gameObject.SetActive(shouldShowBackground);
        isBackgroundAnimating = false;
    }

    // useful functions

    protected Coroutine WaitTap()
    {
        // Returns a running coroutine that callers can yield on until a full tap has ended.
        return StartCoroutine(StartWaitTap());
    }

    /// <summary>
    /// Waits for a press and then a release of mouse button 0. Only a press that starts after the
    /// wait begins counts. A release in the same frame as the press is not seen, because the
    /// release is checked in the else branch.
    /// </summary>
    private IEnumerator StartWaitTap()
    {
        bool isTapping = false;

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapping = true;
            }
            else if (isTapping && Input.GetMouseButtonUp(0))
            {
                yield break;
            }

            yield return null;
        }
    }
}
