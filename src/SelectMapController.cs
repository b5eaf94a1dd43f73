/*
 * Drives the map-selection menu: it listens to the static ButtonPressed event of every
 * SelectMapItemButton and turns each action into panel fades, difficulty-set swaps, confirm and
 * give-up popups, campaign data changes or a level load. Difficulty sets are addressed by index in
 * mapSets: set 0 is used until the tutorial is finished, set 2 is labelled hard, and sets 1, 2 and
 * 3 each have their own swap action. One isAnimating flag is shared by menu transitions and popup
 * fades, and button presses are ignored while it is true. isShowing must be set before Interpolate
 * runs, because Interpolate reads it to choose between showing and hiding.
 */
using UnityEngine;
using System.Collections;

public class SelectMapController : MainMenuGUIController {

    public UIPanel panel;

    public SelectMapSet[] mapSets;

    public SelectMapItemButton buttonConfirmCampaign;
    public UIPanel confirmPanel;
    public UIPanel giveUpPanel;

    public GameObject mapsRoot;

    public GameObject difficultyButton;
    public UILabel difficultyLabel;
    public UISprite difficultyFrame;
    public Color hardColor;
    public Color normalColor;
    
    /// <summary>
    /// True while a menu transition or popup fade runs; HandleButtonPressed and the show and hide
    /// entry points refuse to start new work while it is set.
    /// </summary>
    private bool isAnimating;
    public bool IsAnimating { get { return isAnimating; } }

    /// <summary>
    /// Direction read by Interpolate: true shows the chosen set and fades the panel in, false hides
    /// it and fades the panel out.
    /// </summary>
    private bool isShowing;

    /// <summary>
    /// Looked up in the scene on Start when not already set.
    /// </summary>
    private SelectHeroSkirmishController skirmishController;

    void OnDestroy()
    {
        // Unsubscribing stops the static event from keeping a handler on a destroyed controller.
        SelectMapItemButton.ButtonPressed -= HandleButtonPressed;
    }

    void Start()
    {
        if (!skirmishController)
        {
            skirmishController = FindObjectOfType<SelectHeroSkirmishController>();
        }
        // The event is static, so this single subscription receives presses from every map button.
        SelectMapItemButton.ButtonPressed += HandleButtonPressed;
    }

    /// <summary>
    /// Refreshes every map item in every set; used after campaign data is deleted so the items
    /// match the saved state again.
    /// </summary>
    void UpdateMaps()
    {
        for(int i=0; i<mapSets.Length; ++i)
        {
            mapSets[i].UpdateInfos();
        }
    }

    void HandleButtonPressed(SelectMapItemButton.ACTION action, SelectMapItem map)
    {
        // Presses arriving mid-animation or during a level load are dropped, not queued.
        if(isAnimating || LoadingController.IsLoading)
            return;

        switch(action)
        {
            case SelectMapItemButton.ACTION.SHOW_ASSEMBLE_SKIRMISH:
                HideLast();
                skirmishController.Show();
                break;
            case SelectMapItemButton.ACTION.HIDE_ASSEMBLE_SKIRMISH:
                skirmishController.Hide();
                ShowLast();
                break;
            case SelectMapItemButton.ACTION.NEW_GAME:
                // With a campaign in progress, starting another first asks for confirmation; in
                // both branches the pressed map is stored on the confirm button so later actions
                // can read it.
                if(Data.HasCampaign())
                {
                    ShowConfirmWindow();
                    buttonConfirmCampaign.map = map;
                }
                else
                {
                    Hide();
                    skirmishController.Show();
                    buttonConfirmCampaign.map = map;
                }
                break;
            case SelectMapItemButton.ACTION.BEGIN_SKIRMISH:
                // Reads the map stored by NEW_GAME, so NEW_GAME must have run earlier in the flow;
                // old campaign data is deleted before the new stage and the chosen hero are saved.
                Data.DeleteCampaignData();

                Data.SaveLastStage(buttonConfirmCampaign.map.map);
                skirmishController.SaveSelectedHero();

                LoadingController.LoadLevel("WorldMap1");
                break;
            case SelectMapItemButton.ACTION.CONFIRM_NEW_GAME:
                // Hidden instantly instead of faded because the fade would set isAnimating, and
                // HideLast would then skip its transition.
                InstantHideConfirmWindow();
                HideLast();
                skirmishController.Show();
                break;
            case SelectMapItemButton.ACTION.CANCEL_NEW_GAME:
                HideConfirmWindow();
                break;
            case SelectMapItemButton.ACTION.CONTINUE:
                LoadingController.LoadLevel("WorldMap1");
                break;
            case SelectMapItemButton.ACTION.GIVE_UP:
                // Deletes the campaign, refreshes the map items to match, then fades the popup
                // out.
                Data.DeleteCampaignData();
                UpdateMaps();
                HideGiveUpWindow();
                break;
            case SelectMapItemButton.ACTION.SHOW_GIVE_UP:
                ShowGiveUpWindow();
                break;
            case SelectMapItemButton.ACTION.CLOSE_GIVE_UP:
                HideGiveUpWindow();
                break;
            case SelectMapItemButton.ACTION.TUTORIAL:
                // The tutorial starts from fresh campaign data with fixed hero ids in slots 0 and
                // 1.
                Data.DeleteCampaignData();

                Data.SaveLastStage(ZenvonixConstants.STAGES.TUTORIAL);
                Data.SaveCampaignHero(0, 9);
                Data.SaveCampaignHero(1, 12);

                LoadingController.LoadLevel("WorldMap1");
                break;
            case SelectMapItemButton.ACTION.SWAP_DIFFICULTY:
                // Toggles between set 1 and set 2: if set 1 is visible the target is 2, otherwise
                // 1, so from set 0 or 3 this goes to set 1. The ongoing map is passed only when it
                // belongs to the target set, otherwise null makes that set center on its first
                // map; e.g. ongoing map in set 2 while set 1 shows gives target 2, which centers
                // on the ongoing map.
                if(!isAnimating)
                {
                    var ongoingMap = GetOngoing();
                    var ongoingSet = GetActiveSet(ongoingMap);
                    var set = mapSets[1].gameObject.activeSelf ? 2 : 1;

                    StartCoroutine(SwapDifficulty(mapSets[set], ongoingSet == mapSets[set] ? ongoingMap : null));
                }
                break;
            case SelectMapItemButton.ACTION.SWAP_DIFFICULTY_NORMAL:
                if(!isAnimating)
                {
                    // Does nothing when set 1 is already shown; otherwise behaves like
                    // SWAP_DIFFICULTY with a fixed target.
                    if(mapSets[1].gameObject.activeSelf)
                        return;

                    var ongoingMap = GetOngoing();
                    var ongoingSet = GetActiveSet(ongoingMap);
                    var set = 1;

                    StartCoroutine(SwapDifficulty(mapSets[set], ongoingSet == mapSets[set] ? ongoingMap : null));
                }
                break;
            case SelectMapItemButton.ACTION.SWAP_DIFFICULTY_HARD:
                if(!isAnimating)
                {
                    // Same as the normal case, with set 2 as the fixed target.
                    if(mapSets[2].gameObject.activeSelf)
                        return;

                    var ongoingMap = GetOngoing();
                    var ongoingSet = GetActiveSet(ongoingMap);
                    var set = 2;

                    StartCoroutine(SwapDifficulty(mapSets[set], ongoingSet == mapSets[set] ? ongoingMap : null));
                }
                break;
            case SelectMapItemButton.ACTION.SWAP_DIFFICULTY_BOSS:
                if(!isAnimating)
                {
                    // Same again, with set 3 as the fixed target.
                    if(mapSets[3].gameObject.activeSelf)
                        return;

                    var ongoingMap = GetOngoing();
                    var ongoingSet = GetActiveSet(ongoingMap);
                    var set = 3;

                    StartCoroutine(SwapDifficulty(mapSets[set], ongoingSet == mapSets[set] ? ongoingMap : null));
                }
                break;
        }
    }

    /// <summary>
    /// Opens the menu on the set holding the ongoing campaign map, centered on that map; returns
    /// null and starts nothing while another animation runs.
    /// </summary>
    public override Coroutine Show()
    {
        if(!isAnimating)
        {
            isShowing = true;

            var ongoingMap = GetOngoing();
            var ongoingSet = GetActiveSet(ongoingMap);

            return StartCoroutine(Interpolate(ongoingSet, ongoingMap, true));
        }
        
        return null;
    }

    /// <summary>
    /// Reopens on the set of the map last stored on the confirm button, as used when leaving the
    /// skirmish screen.
    /// </summary>
    void ShowLast()
    {
        isShowing = true;
        var lastMap = buttonConfirmCampaign.map;
        var lastSet = GetActiveSet(lastMap);
        
        if(!isAnimating)
            StartCoroutine(Interpolate(lastSet, lastMap, true));
    }

    /// <summary>
    /// Closes the menu by hiding whichever set is currently active, with the panel fade.
    /// </summary>
    public override Coroutine Hide()
    {
        if(!isAnimating)
        {
            isShowing = false;
            var set = GetActiveMapSet();

            return StartCoroutine(Interpolate(set, null, true));
        }

        return null;
    }

    void HideLast()
    {
        isShowing = false;
        var set = GetActiveMapSet();

        if(!isAnimating)
            StartCoroutine(Interpolate(set, null, true));
    }

    /// <summary>
    /// Returns the first active set, or set 0 when none is active.
    /// </summary>
    SelectMapSet GetActiveMapSet()
    {
        for(int i = 0; i < mapSets.Length; ++i)
        {
            if(mapSets[i].gameObject.activeSelf)
                return mapSets[i];
        }

        return mapSets[0];
    }
    /// <summary>
    /// Leaves only the given set active and deactivates all the others.
    /// </summary>
    void ActivateMapSets(SelectMapSet set)
    {
        for(int i = 0; i < mapSets.Length; ++i)
        {
            mapSets[i].Activate(mapSets[i] == set);
        }
    }

    void UpdateDifficulty()
    {
        // Only set 2 counts as hard; sets 0, 1 and 3 all get the normal label and color.
        var isHard = mapSets[2].gameObject.activeSelf;

        difficultyLabel.text = isHard ? "HArD" : "NOrmAL";
        difficultyFrame.color = isHard ? hardColor : normalColor;
    }

    /// <summary>
    /// Returns the first ongoing map found scanning sets in index order, or null when no map's
    /// stage matches the saved last stage.
    /// </summary>
    SelectMapItem GetOngoing()
    {
        for(int i = 0; i < mapSets.Length; ++i)
        {
            var ongoing = mapSets[i].GetOngoing();

            if(ongoing != null)
                return ongoing;
        }

        return null;
    }

    /// <summary>
    /// Hides the current set and waits for it to finish, then shows the target set; fade is false,
    /// so the panel stays active and no menu-shown event is raised.
    /// </summary>
    IEnumerator SwapDifficulty(SelectMapSet set, SelectMapItem map)
    {
        if(!isAnimating)
        {
            isShowing = false;
            var mset = GetActiveMapSet();

            yield return StartCoroutine(Interpolate(mset, map, false));

            isShowing = true;

            yield return StartCoroutine(Interpolate(set, map, false));
        }
    }

    /// <summary>
    /// Until the tutorial is finished set 0 is always used; afterwards the set holding the map,
    /// falling back to set 1 when none holds it, as with a null map.
    /// </summary>
    SelectMapSet GetActiveSet(SelectMapItem map)
    {
        if(!Data.IsFinishedTutorial())
            return mapSets[0];
        
        for(int i = 0; i < mapSets.Length; ++i)
        {
            if(mapSets[i].HasMap(map))
                return mapSets[i];
        }

        return mapSets[1];
    }

    /// <summary>
    /// Activates the target set first (set 0 until the tutorial is done) so its coroutine can run,
    /// then waits for that set's own Show or Hide. The panel fade runs alongside without being
    /// awaited.
    /// </summary>
    IEnumerator Interpolate(SelectMapSet mapset, SelectMapItem selectedMap, bool fade)
    {
        isAnimating = true;
        ActivateMapSets(Data.IsFinishedTutorial() ? mapset : mapSets[0]);
        UpdateDifficulty();

        // The panel must be active for the fade-in to be seen; when hiding it stays active until
        // the set has finished.
        panel.gameObject.SetActive(true);
        if(isShowing)
        {
            if(fade)
                StartCoroutine(FadePanel(false));

            yield return mapset.Show(selectedMap);
        }
        else
        {
            if(fade)
                StartCoroutine(FadePanel(true));

            yield return mapset.Hide();
        }

        // Only fading transitions deactivate the panel and raise the menu-shown event, so
        // difficulty swaps do neither.
        if(fade)
        {
            panel.gameObject.SetActive(isShowing);
            ThrowMenuShownEvent(this, isShowing);
        }

        isAnimating = false;
    }

    public void ShowConfirmWindow()
    {
        if(!isAnimating)
            StartCoroutine(StartShowingConfirmWindow());
    }

    /// <summary>
    /// Fades the confirm popup in over 0.2 seconds, clamping t so alpha ends at exactly 1; e.g.
    /// with 0.05-second frames alpha goes 0.25, 0.5, 0.75, 1. isAnimating blocks presses until it
    /// completes.
    /// </summary>
    IEnumerator StartShowingConfirmWindow()
    {
        isAnimating = true;

        confirmPanel.gameObject.SetActive(true);
        var t = 0f;
        var dur = 0.2f;

        while(t < dur)
        {
            t += Time.deltaTime;
            if(t > dur)
                t = dur;

            confirmPanel.alpha = t / dur;

            yield return null;
        }

        isAnimating = false;
    }

    public void HideConfirmWindow()
    {
        if(!isAnimating)
            StartCoroutine(StartHidingConfirmWindow());
    }

    /// <summary>
    /// Skips the fade and leaves isAnimating untouched, so another transition can start in the same
    /// call.
    /// </summary>
    void InstantHideConfirmWindow()
    {
        confirmPanel.alpha = 0;
        confirmPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirror of the show fade: alpha is 1 minus t/dur, giving 0.75, 0.5, 0.25, 0 with 0.05-second
    /// frames, then the popup is deactivated.
    /// </summary>
    IEnumerator StartHidingConfirmWindow()
    {
        isAnimating = true;

        var t = 0f;
        var dur = 0.2f;

        while(t < dur)
        {
            t += Time.deltaTime;
            if(t > dur)
                t = dur;

            confirmPanel.alpha = 1f-t / dur;

            yield return null;
        }

        confirmPanel.gameObject.SetActive(false);

        isAnimating = false;
    }

    public void ShowGiveUpWindow()
    {
        if(!isAnimating)
            StartCoroutine(StartShowingGiveUpWindow());
    }

    /// <summary>
    /// Same 0.2-second fade-in as the confirm popup, applied to the give-up popup.
    /// </summary>
    IEnumerator StartShowingGiveUpWindow()
    {
        isAnimating = true;

        giveUpPanel.gameObject.SetActive(true);

        var t = 0f;
        var dur = 0.2f;

        while(t < dur)
        {
            t += Time.deltaTime;
            if(t > dur)
                t = dur;

            giveUpPanel.alpha = t / dur;

            yield return null;
        }

        isAnimating = false;
    }

    /// <summary>
    /// fade true ramps panel alpha from 1 to 0, false from 0 to 1; it never sets isAnimating, so
    /// only Interpolate's own flag covers it.
    /// </summary>
    IEnumerator FadePanel(bool fade)
    {
        var t = 0f;
        var duration = 0.2f;

        while(t < duration)
        {
            t += Time.deltaTime;
            if(t > duration)
                t = duration;

            panel.alpha = fade ? 1f - t/duration : t/duration;

            yield return null;
        }
    }

    public void HideGiveUpWindow()
    {
        if(!isAnimating)
            StartCoroutine(StartHidingGiveUpWindow());
    }

    /// <summary>
    /// Fades the give-up popup out over 0.2 seconds, then deactivates it.
    /// </summary>
    IEnumerator StartHidingGiveUpWindow()
    {
        isAnimating = true;

        var t = 0f;
        var dur = 0.2f;

        while(t < dur)
        {
            t += Time.deltaTime;
            if(t > dur)
                t = dur;

            giveUpPanel.alpha = 1f-t / dur;

            yield return null;
        }

        giveUpPanel.gameObject.SetActive(false);

        isAnimating = false;
    }
}
