/*
 * Plus button for one upgrade stat. It raises the static Pressed event unless the stat is maxed,
 * and switches its sprite between GUI_Plus and GUI_Max whenever UpgradeBonusController reports an
 * upgrade.
 */
using UnityEngine;

public class UpgradeBonusButton : MonoBehaviour
{
    public UpgradeBonus.STATS stat;
    public static event System.Action<UpgradeBonus.STATS> Pressed;
    public UIButton spr;
    private bool isMaxed;


    void Start()
    {
        if(!spr)
        {
            spr = GetComponent<UIButton>();
        }

        UpgradeBonusController.Upgraded += UpdateButton;
        UpdateButton();
    }

    void OnDestroy()
    {
        UpgradeBonusController.Upgraded -= UpdateButton;
    }

    void OnClick()
    {
        // A maxed button only plays the fail sound and never raises Pressed.
        if(isMaxed)
        {
            AzureSoundManager2D.PlaySFX("SFX_NextFail");
        }

        else if(Pressed != null)
        {
            Pressed(stat);
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        }
    }

    void UpdateButton()
    {
        // Maxed means CanUpgrade rejects the saved level. isMaxed starts false, so a non-maxed
        // button keeps its inspector sprite, and the sprite is rewritten only when the state
        // changes.
        var maxed = !UpgradeBonus.CanUpgrade(stat, Data.GetUpgradeBonusLevel(stat));

        if(isMaxed != maxed)
        {
            spr.normalSprite = maxed ? "GUI_Max" : "GUI_Plus";
            isMaxed          = maxed;
        }
    }

}
