/*
 * Drives the jewel shop screen. It animates the panel in and out and turns shop button presses
 * into emerald grants, sapphire-to-emerald conversions or sapphire purchases. It also credits
 * sapphire products when AzureIAP reports them bought. Show and Hide share one interpolation
 * coroutine whose progress value t is kept between calls. The isAnimating flag blocks new Show,
 * Hide and button handling until the current animation ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopJewelController : MainMenuGUIController
{
    public AzureTweener saleItemTweener;
    public GameObject root;
    public UIPanel panel;
    public UIScrollView scroll;
    public UIDragScrollView[] drags;

    /// <summary>
    /// Static, so every subscriber hears every instance; the argument is true while the panel
    /// animates.
    /// </summary>
    public static event Action<bool> Animated;
    public static event Action NotEnoughSapphire;

    private PlayerController player;

    /// <summary>
    /// Only a setter exists so every change raises Animated; reads go through the isAnimating
    /// field.
    /// </summary>
    public bool IsAnimating
    {
        set
        {
            isAnimating = value;
            if (Animated != null) {
                Animated(isAnimating);
            }
        }
    }
    private bool isAnimating;
    private bool isShowing;
    /// <summary>
    /// Animation progress in seconds, from 0 when hidden to saleItemTweener.Duration when shown.
    /// </summary>
    private float t;

    private static Dictionary<string, int> atb;
    // ==========================================================================================

    void OnDestroy() {
        // Unsubscribes from the static events so they stop calling into a destroyed controller.
        ShopJewelButton.ButtonPressed -= HandleButtonPressed;
        AzureIAP.ProductBought -= HandleProductBought;
    }
    void Start() {
        ShopJewelButton.ButtonPressed += HandleButtonPressed;
        AzureIAP.ProductBought += HandleProductBought;
        if (!player) {
            player = FindObjectOfType<PlayerController>();
        }
    }

    private void HandleProductBought(string id)
    {
        // Each product id credits its IAPJewel amount for the matching action and also calls
        // Data.SetNoMoreAds; unknown ids do nothing.
        switch(id) {
        case "sapphire1":
            Data.SetNoMoreAds();
            player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE1]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        case "sapphire2":
            Data.SetNoMoreAds();
            player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE2]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        case "sapphire3":
            Data.SetNoMoreAds();
            player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE3]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        case "sapphire4":
            Data.SetNoMoreAds();
            player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        case "sapphire5":
            Data.SetNoMoreAds();
            player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE5]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        case "sapphire6":
            Data.SetNoMoreAds();
            player.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE6]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        }
    }

    private void EnableDrag(bool enable) {
        if (drags == null) return;

        for (int i = 0; i < drags.Length; i++) {
            drags[i].enabled = enable;
        }
    }
    private void HandleButtonPressed(ShopJewelButton.ACTION action)
    {
        if (isAnimating) return;

        switch (action) {
        case ShopJewelButton.ACTION.JEWEL1:
        case ShopJewelButton.ACTION.JEWEL2:
        case ShopJewelButton.ACTION.JEWEL3:
        case ShopJewelButton.ACTION.JEWEL4:
        case ShopJewelButton.ACTION.JEWEL5:
            player.AddEmerald(ZenvonixConstants.IAPJewel[action]);
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
            break;
        case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD1:
        case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD2:
        case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD3:
        case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD4:
        case ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD5:
            // Key is the sapphire cost and Value the emeralds given, as used by the check and the
            // two calls below. With a pair of 10 and 500, passing CanReduceSapphire(10) adds 500
            // emeralds and removes 10 sapphires.
            KeyValuePair<int, int> pair = ZenvonixConstants.ConvertTable[action];
            if (player.CanReduceSapphire(pair.Key)) {
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
                player.AddEmerald(pair.Value);
                player.ReduceSapphire(pair.Key);
            } else {
                // On failure no balance changes; the fail sound plays and NotEnoughSapphire is
                // raised.
                AzureSoundManager2D.PlaySFX("SFX_NextFail");
                if (NotEnoughSapphire != null) {
                    NotEnoughSapphire();
                }
            }
            break;
        case ShopJewelButton.ACTION.SAPPHIRE1:
        case ShopJewelButton.ACTION.SAPPHIRE2:
        case ShopJewelButton.ACTION.SAPPHIRE3:
        case ShopJewelButton.ACTION.SAPPHIRE4:
        case ShopJewelButton.ACTION.SAPPHIRE5:
        case ShopJewelButton.ACTION.SAPPHIRE6:
            // In the Windows editor or a Windows debug build the sapphires are granted directly.
            // Elsewhere the store id goes to AzureIAP.Buy, and crediting happens in
            // HandleProductBought when ProductBought is raised with that id.
            if (UnityEngine.Application.platform ==  RuntimePlatform.WindowsEditor || (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer && UnityEngine.Debug.isDebugBuild)) {
                Data.SetNoMoreAds();
                player.AddSapphire(ZenvonixConstants.IAPJewel[action]);
                AzureSoundManager2D.PlaySFX("SFX_Purchase");
            } else {
                AzureIAP.Buy(ZenvonixConstants.IAPJewelID[action]);
            }
            break;
        }
    }

    public void GoToSapphire() {
        // Springs the scroll view to x = -4900 with strength 20; GoToEmerald springs it back to x
        // = 0.
        SpringPanel.Begin(scroll.gameObject, new Vector3(-4900, 0f, 0f), 20f);
    }
    public void GoToEmerald() {
        SpringPanel.Begin(scroll.gameObject, new Vector3(0, 0f, 0f), 20f);
    }
    public override Coroutine Show()
    {
        if (isAnimating) return null;
        isShowing = true;

        // Background music drops to 0.4 while the shop is open and returns to 1 in Hide.
        AzureSoundManager2D.SetBGMVolume(0.4f, true);
        return StartCoroutine(Interpolate());
    }
    public override Coroutine Hide()
    {
        if (isAnimating) return null;
        isShowing = false;

        AzureSoundManager2D.SetBGMVolume(1f, true);
        return StartCoroutine(Interpolate());
    }
    private IEnumerator Interpolate()
    {
        IsAnimating = true;

        // root is activated even when hiding so the fade-out is visible; dragging stays off and
        // the scroll is reset while animating.
        root.SetActive(true);
        EnableDrag(false);
        scroll.ResetPosition();

        float dur = saleItemTweener.Duration;

        // t moves toward Duration when showing, or toward 0 when hiding, and is clamped there.
        // With Duration 0.5 and a 0.2 step from 0.4, t clamps to 0.5 and alpha becomes 1.
        while (isShowing ? t < dur : t > 0f) {
            t += isShowing ? Time.deltaTime : -Time.deltaTime;
            if (isShowing ? t > dur : t < 0f) {
                t = isShowing ? dur : 0f;
            }
            panel.alpha = t / dur;
            saleItemTweener.Interpolate(t);
            yield return null;
        }

        // root stays active and dragging is re-enabled only when the panel ends fully shown.
        root.SetActive(isShowing);
        EnableDrag(isShowing);
        IsAnimating = false;
    }
}
