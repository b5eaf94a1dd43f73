/*
 * Runs the upgrade-bonus confirmation dialog. A bonus button press stores the stat, fills in the
 * title, bonus change and cost, and fades the panel in. Cancel fades it out. Confirm tries to pay
 * and, on success, plays the level-up particles with touch disabled before fading out.
 * isInterpolating ignores presses and confirms during fades.
 */
using UnityEngine;
using System.Collections;

public class UpgradeBonusController : MonoBehaviour
{
    public UIPanel panel;
    public UI2DSprite costIcon;
    public UILabel costLabel;
    public UILabel title;
    public UILabel desc;
    public ParticleSystem levelUp;
    public Sprite emerald;
    public Sprite sapphire;
    /// <summary>
    /// Static, so every UpgradeBonusButton can subscribe without a reference. It is raised only
    /// after a paid upgrade has been saved.
    /// </summary>
    public static event System.Action Upgraded;

    private PlayerController player;
    /// <summary>
    /// Stat of the last bonus button press, which CONFIRM then upgrades.
    /// </summary>
    private UpgradeBonus.STATS stat;
    private bool isInterpolating;


    void Start()
    {
        player = FindObjectOfType<PlayerController>();

        UpgradeBonusButton.Pressed += HandlePressed;
        UpgradeBonusConfirmButton.Pressed += HandleConfirm;
    }

    void OnDestroy()
    {
        UpgradeBonusButton.Pressed -= HandlePressed;
        UpgradeBonusConfirmButton.Pressed -= HandleConfirm;
    }

    void HandleConfirm(UpgradeBonusConfirmButton.ACTION act)
    {
        // isInterpolating is still false while the level-up particles play; input during that time
        // is blocked by EnableInput instead.
        if(isInterpolating)
        {
            return;
        }

        switch(act)
        {
            case UpgradeBonusConfirmButton.ACTION.CANCEL:
                AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2]);
                StartCoroutine(Hide());
            break;

            case UpgradeBonusConfirmButton.ACTION.CONFIRM:
                // If Upgrade fails, the panel stays open.
                if(Upgrade(stat))
                {
                    StartCoroutine(LevelUpAndHide());
                }
            break;
        }
    }

    IEnumerator LevelUpAndHide()
    {
        EnableInput(false);

        levelUp.Play();

        while(levelUp.isPlaying)
        {
            yield return null;
        }

        yield return StartCoroutine(Hide());

        EnableInput(true);
    }

    /// <summary>
    /// Toggles touch on every UICamera found, so the whole UI ignores taps, not just this panel.
    /// </summary>
    void EnableInput(bool enable)
    {
        var cams = FindObjectsOfType<UICamera>();

        for(int a = 0; a < cams.Length; a++)
        {
            cams[a].useTouch = enable;
        }
    }

    void HandlePressed(UpgradeBonus.STATS stat)
    {
        if(isInterpolating)
        {
            return;
        }

        this.stat = stat;
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        isInterpolating = true;
        UpdateDescription();

        panel.gameObject.SetActive(true);
        panel.alpha = 0.0f;

        float t   = 0;
        float dur = 0.2f;

        while(t < dur)
        {
            t += Time.deltaTime;

            if(t > dur)
            {
                t = dur;
            }

            panel.alpha = t / dur;
            yield return null;
        }

        isInterpolating = false;
    }


    IEnumerator Hide()
    {
        isInterpolating = true;
        panel.alpha = 1;

        float t   = 0;
        float dur = 0.2f;

        while(t < dur)
        {
            t += Time.deltaTime;

            if(t > dur)
            {
                t = dur;
            }

            panel.alpha = 1 - (t / dur);
            yield return null;
        }

        panel.gameObject.SetActive(false);
        isInterpolating = false;
    }

    void UpdateDescription()
    {
        var level= Data.GetUpgradeBonusLevel(stat);
        // The next level is what gets shown and priced. A saved level of 2 gives the title "Lv.
        // 3", shows GetBonus at 2 -> 3 truncated to int, and shows the level 3 cost.
        var lvl  = level+1;
        title.text = stat.ToString() + " BOOST Lv. " + lvl;

        var cur = (int)UpgradeBonus.GetBonus(stat, level);
        var nxt = (int)UpgradeBonus.GetBonus(stat, lvl);
        desc.text  = stat.ToString() + " Bonus: " + cur + " -> " + nxt;

        var cost = UpgradeBonus.GetEmeraldCost(stat, lvl);
        // Any positive emerald cost wins. Otherwise the sapphire cost is shown with the sapphire
        // icon.
        costIcon.sprite2D = cost > 0 ? emerald : sapphire;

        if(cost <= 0)
        {
            cost = UpgradeBonus.GetSapphireCost(stat, lvl);
        }

        costLabel.text = cost.ToString();
    }

    public bool Upgrade(UpgradeBonus.STATS stat)
    {
        // Uses the same next-level rule as UpdateDescription, so the charged price matches the one
        // displayed.
        var level = Data.GetUpgradeBonusLevel(stat)+1;

        var emerald = UpgradeBonus.GetEmeraldCost(stat, level);

        if(emerald > 0)
        {
            if(player.CanReduceEmerald(emerald))
            {
                player.ReduceEmerald(emerald);
                Data.SaveUpgradeBonus(stat, level);
                AzureSoundManager2D.PlaySFX("SFX_LevelUpUnit");

                if(Upgraded != null)
                {
                    Upgraded();
                }

                return true;
            }

            // Emerald-priced levels never fall back to sapphires, even when emeralds are short.
            NotEnoughJewelController.Show();
            return false;
        }

        var sapphire = UpgradeBonus.GetSapphireCost(stat, level);

        if(sapphire > 0)
        {
            if(player.CanReduceSapphire(sapphire))
            {
                player.ReduceSapphire(sapphire);
                Data.SaveUpgradeBonus(stat, level);
                AzureSoundManager2D.PlaySFX("SFX_LevelUpUnit");

                if(Upgraded != null)
                {
                    Upgraded();
                }

                return true;
            }

            NotEnoughJewelController.Show();
            return false;
        }

        // If neither cost is positive, nothing is charged, saved or shown.
        return false;
    }
}
