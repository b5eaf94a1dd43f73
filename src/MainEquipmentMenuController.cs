/*
 * Drives the equipment menu: it fades the panel through fadeCurve, chooses a tab and item to
 * select on opening, and fills the detail area for the selected item. Item and tab clicks arrive
 * through the static EquipmentSelected and TabSelected events, subscribed in Start and removed in
 * OnDestroy. The handlers track lastItem and lastTab so only one of each is highlighted or shown.
 * Show resets atlas shaders, activates equipmentRoot and auto-selects before Animate fades in;
 * Hide fades out and deactivates equipmentRoot at the end.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class MainEquipmentMenuController : MonoBehaviour
{
    public UIPanel panel;

    /// <summary>
    /// Fade position in seconds, from 0 to dur. It is kept between fades, so a fade in either
    /// direction continues from the current alpha.
    /// </summary>
    float t;
    public AnimationCurve fadeCurve;

    bool isAnimating;
    bool isShowing;

    public bool IsAnimating {
        get { return isAnimating; }
    }

    public UILabel equipName;
    public UILabel[] equipDescs;
    public UISprite equipSprite;
    public UIButton equipButton;
    public UILabel equipButtonLabel;
    public Transform[] itemStats;
    public Azure2DLayouter layouter;
    public Shader defaultShader;

    public UIAtlas[] atlases;
    public GameObject equipmentRoot;
    public UIDragScrollView scrollViewBgr;

    public MainEquipmentTab[] tabs;

    MainEquipmentTab lastTab;
    MainEquipmentItem lastItem;

    float dur = 0.3f;

    // Use this for initialization
    void Start()
    {
        MainEquipmentItem.EquipmentSelected += HandleEquipmentSelected;
        MainEquipmentTab.TabSelected += HandleTabSelected;
    }

    void OnDestroy()
    {
        MainEquipmentItem.EquipmentSelected -= HandleEquipmentSelected;
        MainEquipmentTab.TabSelected -= HandleTabSelected;
    }

    void HandleEquipmentSelected(MainEquipmentItem eq)
    {
        // unhighlight prev eq
        if (lastItem) {
            lastItem.Unhighlight();
        }
        eq.Highlight();
        lastItem = eq;

        // The dictionary indexer throws if eq.id has no entry in EquipmentDictionary.
        EquipmentData data = ZenvonixData.EquipmentDictionary[eq.id];

        equipSprite.atlas = eq.Atlas;
        equipSprite.spriteName = data.Name + ".psd";

        // update equipment info
        if (eq.Owned) {
            equipName.text = HolyEmpireHelper.Capitalize(data.Name);
            UpdateDesc(data, true);
            equipSprite.color = Color.white;
            // An owned item with a count of zero still shows full details but hides the equip
            // button.
            var hasItem = eq.OwnedAmount > 0;
            equipButtonLabel.text = hasItem ? "EQUIP" : "UNAVAILABLE";
            equipButton.gameObject.SetActive(hasItem);
        }
        else {
            equipName.text = "UNKNOwN";
            // Unowned items show a placeholder name and ??? lines, but still get one line per
            // non-zero stat.
            UpdateDesc(data, false);
            equipSprite.color = ZenvonixConstants.COLOR_EQUIP_LOCKED;
            equipButtonLabel.text = "UNAVAILABLE";  
            equipButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills equipDescs in a fixed stat order, skips stats that are zero or false, and stops at six
    /// lines. For example, Damage 5, HP 0 and AP -2 give DAMAGE  +5 and MAX AP -2, with a counter
    /// of 2. Negative values need no symbol because the number prints its own minus sign.
    /// </summary>
    void UpdateDesc(EquipmentData data, bool owned)
    {
        var attentionCounter = 0;

        if (attentionCounter < 6 && data.Damage != 0) {
            var symbol = data.Damage > 0 ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "DAMAGE  " + symbol + data.Damage : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.HP != 0) {
            var symbol = data.HP > 0 ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "MAX HP " + symbol + data.HP : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.AP != 0) {
            var symbol = data.AP > 0 ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "MAX AP " + symbol + data.AP : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.RegenAP != 0) {
            var symbol = data.RegenAP > 0 ? "+" : string.Empty;
            string apRegenText = "AP REGEN " + symbol + data.RegenAP;
            equipDescs[attentionCounter].text = owned ? apRegenText : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.Evasion != 0.0f) {
            var symbol = data.Evasion > 0.0f ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "EVA    " + symbol + data.Evasion : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.Accuracy != 0.0f) {
            var symbol = data.Accuracy > 0.0f ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "ACC    " + symbol + data.Accuracy : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.AntiStun) {
            equipDescs[attentionCounter].text = owned ? "ANTI-STUN" : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.AntiPoison) {
            equipDescs[attentionCounter].text = owned ? "ANTI-POISON" : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.AntiSilence) {
            equipDescs[attentionCounter].text = owned ? "ANTI-SILENCE" : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.CR != 0.0f) {
            var symbol = data.CR > 0.0f ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "CRT RATE " + symbol + data.CR : "???";
            attentionCounter += 1;
        }

        if (attentionCounter < 6 && data.CD != 0.0f) {
            var symbol = data.CD > 0.0f ? "+" : string.Empty;
            equipDescs[attentionCounter].text = owned ? "CRT DMG " + symbol + data.CD + "%" : "???";
            attentionCounter += 1;
        }

        // contain-list
        var containList = new List<Transform>();
        // Only the first attentionCounter stat rows stay active and go to the layouter; the others
        // are deactivated.
        for (int i = 0; i < itemStats.Length; i++) {
            if (i < attentionCounter) {
                itemStats[i].gameObject.SetActive(true);
                containList.Add(itemStats[i]);
            }
            else {
                itemStats[i].gameObject.SetActive(false);
            }
        }

        layouter.ApplyLayout(containList, 3);
    }

    void HandleTabSelected(MainEquipmentTab eqTab)
    {
        if (lastTab) {
            lastTab.Hide();
        }
        eqTab.Show();
        lastTab = eqTab;

        // Points the background drag area at the newly shown tab's scroll view, so dragging the
        // background scrolls that tab.
        scrollViewBgr.scrollView = lastTab.scrollView;
    }

    /// <summary>
    /// First it tries each tab in array order for an item with a count above zero. Failing that, it
    /// tries for any item ever owned, and if neither exists nothing is selected. The HighlightFirst
    /// methods raise both tab and item selection, which ends in the handlers above.
    /// </summary>
    void AutoSelectTab()
    {
        var isSelected = false;
        for (int i = 0; i < tabs.Length; i++) {
            if (tabs[i].HighlightFirstItem()) {
                isSelected = true;
                break;
            }
        }

        // select first tab that has been owned
        if(!isSelected) {
            for (int i = 0; i < tabs.Length; i++) {
                if (tabs[i].HighlightFirstOwnedItem()) {
                    break;
                }
            }
        }
    }

    public void Show()
    {
        if (!isShowing) {
            isShowing = true;
            for (int i = 0; i < atlases.Length; i++) {
                // Atlas materials are set back to defaultShader on every opening.
                atlases[i].spriteMaterial.shader = defaultShader;
            }
            equipmentRoot.SetActive(true);
            AutoSelectTab();

            // If a fade is already running, it is stopped and restarted so it fades in from the
            // current alpha.
            StopAllCoroutines();
            StartCoroutine(Animate());
        }
    }

    public void Hide()
    {
        if (isShowing) {
            isShowing = false;
            // While a fade-in is still running, no new fade starts here.
            if (!isAnimating) {
                StartCoroutine(Animate());
            }
        }
    }

    IEnumerator Animate()
    {
        isAnimating = true;
        if (isShowing) {            
            // Waits one frame after equipmentRoot is activated and then runs the selection again.
            yield return null;
            AutoSelectTab();
            while(t < dur) {
                t += Time.deltaTime;
                if (t > dur) {
                    t = dur;
                }
                Interpolate();
                yield return null;
            }
        }
        else {
            // The fade-out starts from the current t, so a half-faded menu takes half of dur to
            // close.
            while (t > 0) {
                t -= Time.deltaTime;
                if (t < 0) {
                    t = 0;
                }
                Interpolate();
                yield return null;
            }
        }

        // equipmentRoot ends active after a fade-in and inactive after a fade-out.
        equipmentRoot.SetActive(isShowing);
        isAnimating = false;
    }

    void Interpolate()
    {
        // fadeCurve is sampled from 0 to 1: with dur 0.3 and t 0.15, it is read at 0.5.
        panel.alpha = fadeCurve.Evaluate(t / dur);
    }
}
