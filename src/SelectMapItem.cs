/*
 * One map entry in a set: UpdateInfo reads saved progress to fill the name, victory count and lock
 * state, and sets the begin button up as BEGIN, CONTINUE or TUTORIAL. A map counts as ongoing when
 * the saved last stage equals its stage, and an ongoing entry blinks its ongoing label in a loop
 * until isBlinking is cleared.
 */
using UnityEngine;
using System.Collections;

public class SelectMapItem : MonoBehaviour {

    public ZenvonixConstants.STAGES map;

    public UILabel mapName;
    public UISprite begin;
    public UILabel ongoing;

    public SelectMapItemButton beginButton;
    public UILabel beginLabel;
    public UISprite beginInside;

    public AnimationCurve blinkCurve;

    public GameObject giveUpButton;

    public UISprite lockGroup;
    public UISprite overlay;

    public AzureTweener tweener;

    public UILabel unlockDesc;
    
    public UILabel victoryCount;

    public UILabel unlockText;

    private bool isAnimating;
    public bool IsAnimating { get { return isAnimating; } }

    /// <summary>
    /// Compares the saved last stage with this map's enum value cast to int.
    /// </summary>
    public bool IsOngoing { get { return Data.GetLastStage() == (int)map; } }

    private bool isBlinking;

    void Start () {
	
	}

    public void UpdateInfo()
    {
        var name = ZenvonixConstants.MAP_NAMES[map];
        // The " (Hard)" suffix is stripped before capitalizing, so hard maps show the base name.
        name = name.Replace(" (Hard)", string.Empty);

        mapName.text = HolyEmpireHelper.Capitalize(name);

        var vc = Data.GetVictoryCount(map);
        // Counts above 9999 are displayed as 9999.
        victoryCount.text = vc > 9999 ? "9999" : vc.ToString();

        if(Data.IsStageUnlocked(map))
        {
            lockGroup.gameObject.SetActive(false);
            overlay.gameObject.SetActive(false);

            UpdateButton(IsOngoing);
        }
        else
        {
            var unlockMap = ZenvonixConstants.MAP_NAMES[ZenvonixConstants.MAP_UNLOCK_REQUIREMENT[map].stage];
            var unlockMapVicCount = ZenvonixConstants.MAP_UNLOCK_REQUIREMENT[map].victoryCount;
            // With a requirement of 3 wins on another map this reads "Win <that map> 3 times to
            // unlock", the count wrapped in an inline colour tag.
            unlockDesc.text = "Win " + unlockMap + " [33DD33]" + unlockMapVicCount + "[-] times to unlock";

            lockGroup.alpha = 1;
            lockGroup.gameObject.SetActive(true);
            overlay.gameObject.SetActive(true);

            // Clearing the flag makes a running blink loop stop after its current cycle.
            isBlinking = false;

            UpdateButton(false);
        }
    }

    void UpdateButton(bool isOngoing)
    {
        var pos = beginButton.transform.localPosition;
        // An ongoing entry moves the button to x 496; otherwise it sits at x 0.
        pos.x = isOngoing ? 496 : 0;
        beginButton.transform.localPosition = pos;

        // The button is hidden while the stage is locked.
        beginButton.gameObject.SetActive(Data.IsStageUnlocked(map));
        beginButton.GetComponent<UIWidget>().alpha = 1;
        beginLabel.text = isOngoing ? "CONTINUE" : "BEGIN";
        beginButton.action = isOngoing ? SelectMapItemButton.ACTION.CONTINUE : SelectMapItemButton.ACTION.NEW_GAME;

        // The tutorial map always uses the TUTORIAL action, overriding both CONTINUE and NEW_GAME.
        if(map == ZenvonixConstants.STAGES.TUTORIAL)
            beginButton.action = SelectMapItemButton.ACTION.TUTORIAL;

        ongoing.gameObject.SetActive(isOngoing);
        giveUpButton.SetActive(isOngoing);

        if(isOngoing)
            BlinkOngoing();
    }

    void BlinkOngoing()
    {
        if(!isBlinking)
            StartCoroutine(StartBlinking());
    }

    /// <summary>
    /// Each cycle fades the label in over 1 second, holds for 0.5 seconds and fades it out over 1
    /// second; isBlinking is checked only between cycles.
    /// </summary>
    IEnumerator StartBlinking()
    {
        isBlinking = true;

        while(isBlinking)
        {
            var t = 0f;
            var dur = 1f;

            while(t < dur)
            {
                t += Time.deltaTime;
                if(t > dur)
                    t = dur;

                ongoing.alpha = t / dur;

                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            t = 0;

            while(t < dur)
            {
                t += Time.deltaTime;
                if(t > dur)
                    t = dur;

                ongoing.alpha = 1f - t / dur;

                yield return null;
            }
        }
    }

    void OnEnable()
    {
        // Unity stops coroutines when the object is disabled, so the flag is reset here or
        // BlinkOngoing could never restart the loop.
        isBlinking = false;
    }
}
