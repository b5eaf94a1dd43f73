/*
 * Drives the player-versus-player menu: it logs the device into a Parse backend, shows the
 * player's points, tickets and a matched opponent, and lets the player edit a four-unit team,
 * claim point rewards and browse the top ranks. Most server work runs as coroutines that call
 * cloud functions and poll the returned task each frame, usually through RunModule, which shows a
 * connecting overlay and lets only one module run at a time. Shared fields carry results between
 * coroutines, such as taskSuccess, canBattle and currentEnemy. currentTime is taken from the
 * server by SyncTime and then advanced one second per tick by RunCountdownTicket, which also
 * drives the ticket reset label and the opponent refresh cooldown. Show must complete the login
 * flow before the panel appears, and battles hand the saved team and opponent data to a static
 * Communicator before loading the battle scene.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

public class PVPController : MainMenuGUIController {

    public enum Page { Front, Reward, Ranking };
    private const int refreshEnemyInterval = 12;
    private const int refreshCost = 20;
    /// <summary>
    /// Frame sprite per point threshold, in ascending order of the key; AdjustFrameColor stops at
    /// the first key above the points, so the order must stay ascending.
    /// </summary>
    private readonly List<KeyValuePair<int, string>> FrameNames = new List<KeyValuePair<int, string>>() {
        new KeyValuePair<int, string>(0, "FrameNameGrey"),
        new KeyValuePair<int, string>(51, "FrameNameGreen"),
        new KeyValuePair<int, string>(176, "FrameNameBlue"),
        new KeyValuePair<int, string>(401, "FrameNameRed"),
        new KeyValuePair<int, string>(726, "FrameNamePurple"),
        new KeyValuePair<int, string>(1501, "FrameNameGold")
    };

    #region variables

    // Raycast
    public Camera rayCamera;
    /// <summary>
    /// Bit mask for the "GUI" layer, built in Start, so the drag raycasts in FormationInput hit
    /// only GUI colliders.
    /// </summary>
    private int rayMask;

    // Locked
    private bool allowInput;
    /// <summary>
    /// Shown briefly by StartShowingLocked when the player's rank is too low to enter.
    /// </summary>
    public UIPanel lockedPanel;

    // General
    public UIPanel panel;
    /// <summary>
    /// currentTime is the server time kept in step locally; refreshTicketTime is the next ticket
    /// reset (midnight UTC after the last ticket), and refreshEnemyTime is when the opponent
    /// refresh cooldown ends.
    /// </summary>
    private DateTime currentTime, refreshTicketTime, refreshEnemyTime;

    // Input Name
    [Header("Input Name Panel")]
    public UIPanel inputPanel;
    public AzureTweener inputPanelTweener;
    public UILabel teamName;
    /// <summary>
    /// Set by PromptTeamName and cleared by HandleConfirmButton; the prompt coroutine spins until
    /// it turns false.
    /// </summary>
    private bool waitingName;

    // City
    [Header("City")]
    public GameObject[] disabled;

    // GUI/Buttons
    [Header("GUI/Buttons")]
    public UICamera cam;
    /// <summary>
    /// Activated by SyncData only when the player has no tickets left and Data allows a ticket
    /// refresh.
    /// </summary>
    public Collider promptRefreshButton;

    // Navigation Buttons
    [Header("Navigation Button")]
    public UIButton rankingButton;
    public UIButton rewardButton;
    public UIButton battleButton;
    public Color ButtonColorNormal = Color.white;
    public Color ButtonColorSelected = Color.red;
    /// <summary>
    /// Page the navigation buttons treat as current; ShowCurrentPage reads it to pick which panel
    /// fades in.
    /// </summary>
    private Page currentPage;

    // Player Data
    [Header("Player Data")]
    public UILabel playerName;
    public UILabel playerPoints;
    public UILabel playerRank;
    public UISprite playerFrame;
    public UILabel playerTicket;
    public UILabel ticketResetLabel;
    /// <summary>
    /// Handle of the running countdown coroutine, kept so StartHiding can stop it and StartShowing
    /// starts only one.
    /// </summary>
    private System.Collections.IEnumerator ticketCountdown;

    // Enemy Data
    [Header("Enemy Data")]
    private ParsePlayerData currentEnemy;
    public UILabel enemyName;
    public UILabel enemyPoints;
    public UILabel enemyRank;
    public UISprite enemyFrame;

    // Formation Panel
    [Header("Formation Panel")]
    public UIPanel formPanel;
    public UISprite[] units;
    public UISprite[] circles;
    /// <summary>
    /// Four formation slots holding unit ids; 0 marks an empty slot. Start fills them with 1 before
    /// LoadFormation overwrites them from saved data.
    /// </summary>
    private int[] unitIDs;
    public UIGrid unitGrid;
    public SelectUnitPVPItem[] unitButtons;
    public GameObject saveBlocker;
    /// <summary>
    /// Loop condition of FormationInput; turning it off ends that coroutine at its next frame.
    /// </summary>
    private bool formationInputEnabled;
    /// <summary>
    /// Sorting depths for a dragged unit sprite: raised to 51 while dragged so it draws above its
    /// neighbours, then returned to 50.
    /// </summary>
    private int depthFront = 51, depthDefault = 50;

    // Refresh
    [Header("Refresh")]
    public UILabel refreshCooldown;
    public GameObject refreshBlocker;

    public GameObject battleBlocker;

    // Enemy Formation Panel
    [Header("Enemy Formation Panel")]
    public UIPanel enemyFormationPanel;
    public UISprite[] enemyUnits;
    public UISprite[] enemyCircles;

    // Confirm Panel
    [Header("Confirm Panel")]
    public UIPanel confirmRefreshPanel;
    public UILabel confirmRefreshPriceLabel;

    // Win Panel
    [Header("Connection Window Panel")]
    public UIPanel winPanel;
    public UILabel infoText;
    public string NetworkError = "Network Error\n\nPlease check your internet connection and try again.";
    public string LimitExceeded = "User Limit Exceeded\n\nPlease try again in a few minutes.";

    // Connecting Panel
    [Header("Connecting Panel")]
    public UIPanel conPanel;

    // Front Page
    [Header("Front Panel")]
    public UIPanel frontPanel;

    // Ranking Page
    [Header("Ranking Panel")]
    public UIPanel rankingPanel;
    public PvpRankItem[] rankItems;
    public UILabel myRankLabel;
    private List<ParsePlayerData> rankList;
    /// <summary>
    /// Zero-based page of the ranking list, three entries per page, wrapping between 0 and 4.
    /// </summary>
    private int rankPage;

    // Not Enough Ticket
    [Header("Not Enough Ticket Panel")]
    public UIPanel notEnoughPanel;

    // Reward Page
    [Header("Reward Panel")]
    public UIPanel rewardPanel;
    public UIWidget backgroundPaper;
    public UILabel currentMedal;
    public UILabel[] rewardRequirements;
    public UILabel[] rewardLabels;
    public Color textColorCurrent;
    public Color textColorDisabled;
    public Color textColorClaimed;
    public UISprite[] rewardFrames;
    public Color frameColorCurrent;
    public Color frameColorDisabled;
    public Color frameColorClaimed;
    public UISprite[] rewardMedals;
    public Color medalColorNormal;
    public Color medalColorGray;
    public UILabel medalRequirement;
    public UISprite chestReward;
    public UISprite unitReward;
    public UI2DSprite sapphireReward;
    public GameObject claimButton;
    public GameObject claimBlocker;
    public GameObject requirementFrame;
    public GameObject requirementMedalFrame;
    public GameObject claimed;
    /// <summary>
    /// Index of the next unclaimed reward, as returned by Data.GetRewardPVPIndex; equals
    /// rewards.Length once every reward is claimed.
    /// </summary>
    private int highlightIndex;
    private OpenBoxController openBoxController;
    /// <summary>
    /// isClaiming blocks a second Claim while one plays; isWaiting is held true until the box
    /// animation calls ClaimedCallback.
    /// </summary>
    private bool isClaiming, isWaiting;
    public LevelUpBonusController sapphireAnim;
    [Header("Rewards")]
    public PlayerReward[] rewards;

    //---
    private bool isAnimating;
    /// <summary>
    /// True until the first Show, so LoginOrRegister logs out any cached user once per run and does
    /// a full login.
    /// </summary>
    private bool firstOpen = true;
    /// <summary>
    /// Result of the last RunAndWaitTask; callers must read it right after yielding on that
    /// coroutine, before another task overwrites it.
    /// </summary>
    private bool taskSuccess;
    /// <summary>
    /// Module currently running under RunModule, or null; while set, further RunModule calls do
    /// nothing.
    /// </summary>
    private System.Collections.IEnumerator runningModule;
    private bool isRenaming;
    /// <summary>
    /// Guards OnApplicationPause so a resume does not start a second time sync while one is
    /// running.
    /// </summary>
    private bool isSyncingTime;
    private bool canBattle;

    #endregion

    #region general

    /// <summary>
    /// Removes the static event handlers added in Start, so the static events do not keep calling
    /// into a destroyed controller.
    /// </summary>
    private void OnDestroy() {
        SelectUnitPVPItem.ButtonPressed -= HandlePVPUnitButtonPressed;
        PVPNavigationButton.Pressed -= HandleNavigationButton;
    }

    /// <summary>
    /// The formation must exist before LoadFormation fills it, and the handlers are hooked up here
    /// and removed in OnDestroy.
    /// </summary>
    private void Start() {
        rayMask = 1 << LayerMask.NameToLayer("GUI");
        rankList = new List<ParsePlayerData>(15);
        unitIDs = new int[] { 1, 1, 1, 1 };
        LoadFormation();
        SelectUnitPVPItem.ButtonPressed += HandlePVPUnitButtonPressed;
        PVPNavigationButton.Pressed += HandleNavigationButton;
        openBoxController = FindObjectOfType<OpenBoxController>();
    }

    /// <summary>
    /// On resume while the PVP panel is visible, re-read the server time; coroutines do not tick
    /// while paused, so the locally advanced currentTime would lag.
    /// </summary>
    private void OnApplicationPause(bool paused) {
        if (!paused && panel.gameObject.activeSelf && !isSyncingTime) {
            StartCoroutine(RunModule(SyncTime()));
        }
    }

    /// <summary>
    /// Fetches server time into currentTime. Despite the loop, it runs at most one request: success
    /// ends the loop and failure shows the network error and breaks out.
    /// </summary>
    private System.Collections.IEnumerator SyncTime() {
        isSyncingTime = true;
        var finished = false;

        while (!finished) {
            var task = ParseCloud.CallFunctionAsync<DateTime>("GetServerTime", null);
            while (!task.IsCompleted) yield return null;
            if (!task.IsCanceled && !task.IsFaulted) {
                currentTime = task.Result;
                finished = true;
            } else {
                ShowWindow(NetworkError);
                break;
            }
        }

        isSyncingTime = false;
    }

    /// <summary>
    /// Fades the name input panel in or out over 0.3 s alongside its tweener. The panel is
    /// activated even when hiding so the fade-out can play, and its final active state is set only
    /// after both the fade and the tween finish.
    /// </summary>
    private System.Collections.IEnumerator ShowInputName(bool show) {
        inputPanel.gameObject.SetActive(true);
        if (show) { inputPanelTweener.Tween(); } else { inputPanelTweener.TweenBack(); }
        var t = 0f;
        var dur = 0.3f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            inputPanel.alpha = show ? t / dur : 1f - t / dur;
            yield return null;
        }
        while (inputPanelTweener.IsTweening) { yield return null; }
        inputPanel.gameObject.SetActive(show);
    }

    /// <summary>
    /// Shows the name panel and waits for the confirm button; the handler is subscribed only during
    /// the wait so confirm presses elsewhere have no effect.
    /// </summary>
    private System.Collections.IEnumerator PromptTeamName() {
        yield return StartCoroutine(ShowInputName(true));
        waitingName = true;
        PVPConfirmTeamButton.Pressed += HandleConfirmButton;
        while (waitingName) { yield return null; }
        PVPConfirmTeamButton.Pressed -= HandleConfirmButton;
        yield return StartCoroutine(ShowInputName(false));
    }

    private void HandleConfirmButton() {
        waitingName = false;
    }

    /* Page */

    private void HandleNavigationButton(Page action) {
        // The click plays before the same-page check, so tapping the current page still sounds but
        // starts no transition.
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        if (action == currentPage) { return; }
        currentPage = action;
        StartCoroutine(ShowCurrentPage());
    }

    /// <summary>
    /// Highlights only the button of currentPage by swapping its default color.
    /// </summary>
    private void AdjustNavigationButton() {
        battleButton.defaultColor = currentPage == Page.Front ? ButtonColorSelected : ButtonColorNormal;
        rewardButton.defaultColor = currentPage == Page.Reward ? ButtonColorSelected : ButtonColorNormal;
        rankingButton.defaultColor = currentPage == Page.Ranking ? ButtonColorSelected : ButtonColorNormal;
    }

    /// <summary>
    /// Used when the whole PVP panel opens: the front page shows at full alpha with no fade and the
    /// page state is reset to Front.
    /// </summary>
    private void ShowFrontPageInstant() {
        rewardPanel.gameObject.SetActive(false);
        rankingPanel.gameObject.SetActive(false);
        frontPanel.alpha = 1f;
        frontPanel.gameObject.SetActive(true);

        currentPage = Page.Front;
        AdjustNavigationButton();
    }

    /// <summary>
    /// Fades a single panel over 0.1 s; show=true raises alpha 0 to 1, false lowers it 1 to 0. t is
    /// clamped so the last frame lands exactly on the end value.
    /// </summary>
    private System.Collections.IEnumerator FadePanel(UIPanel panel, bool show) {
        var t = 0f;
        var dur = 0.1f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            panel.alpha = show ? t / dur : 1f - t / dur;
            yield return null;
        }
    }

    /// <summary>
    /// Switches pages with input blocked via the UI camera: the visible panel is found by its
    /// active flag, faded out and deactivated, then the panel for currentPage is filled and faded
    /// in.
    /// </summary>
    private System.Collections.IEnumerator ShowCurrentPage() {
        EnableInput(false);
        AdjustNavigationButton();

        // fade out the current panel
        UIPanel currentPanel = null;
        if (rewardPanel.gameObject.activeSelf) {
            currentPanel = rewardPanel;
        } else if (rankingPanel.gameObject.activeSelf) {
            currentPanel = rankingPanel;
        } else if (frontPanel.gameObject.activeSelf) {
            currentPanel = frontPanel;
        }

        yield return StartCoroutine(FadePanel(currentPanel, false));
        currentPanel.gameObject.SetActive(false);

        // choose a new one
        if (currentPage == Page.Front) {
            currentPanel = frontPanel;
        } else if (currentPage == Page.Reward) {
            currentPanel = rewardPanel;
            // The reward page refreshes the medal count from the cached user and rebuilds the
            // reward list on each entry.
            currentMedal.text = ParseUser.CurrentUser.Get<int>("point").ToString();
            UpdateRewardList();
        } else if (currentPage == Page.Ranking) {
            // The ranking page always reopens on its first page.
            rankPage = 0;
            UpdateRanks();
            currentPanel = rankingPanel;
        }

        // fade in the new one
        currentPanel.gameObject.SetActive(true);
        yield return StartCoroutine(FadePanel(currentPanel, true));
        EnableInput(true);
    }

    /* Units */

    private void HandlePVPUnitButtonPressed(SelectUnitPVPItem item) {
        // Toggles a unit in the formation. Example: slots {3,0,5,7}; pressing 5 clears slot 2;
        // pressing 9 fills the first empty slot, giving {3,9,5,7}; with {3,4,5,7} pressing 9
        // overwrites the last slot, giving {3,4,5,9}.
        var id = item.unitID;
        var index = -1;
        for (int i = 0; i < unitIDs.Length; i++) {
            if (unitIDs[i] == id) { index = i; break; }
        }
        if (index < 0) {
            var put = false;
            for (int i = 0; i < unitIDs.Length; i++) {
                if (unitIDs[i] == 0) { index = i; put = true; break; }
            }
            if (put) {
                unitIDs[index] = id;
            } else { // replace the last element
                // Index 3 is the last slot because the formation holds four units.
                unitIDs[3] = id;
            }
            AzureSoundManager2D.PlaySFX("SFX_Assign");
        } else {
            unitIDs[index] = 0;
            AzureSoundManager2D.PlaySFX("SFX_Unassign");
        }

        RefreshFormation();
    }

    /// <summary>
    /// Per-frame drag handler for the formation slots, running while formationInputEnabled. Press
    /// picks the slot circle under the pointer, hold moves its sprite, and release either clears
    /// the slot (tap without movement on the same circle) or swaps two slots (release on another
    /// circle).
    /// </summary>
    private System.Collections.IEnumerator FormationInput() {
        var isDragging = true;
        var index = -2;
        Transform draggedObject = null;
        var initPos = Vector3.zero;
        var initTouch = Vector3.zero;
        var moved = false;
        while (formationInputEnabled) {
            // While the connecting overlay is up, allowInput is false and touches are ignored.
            if (!allowInput) {
                yield return null;
                continue;
            }
            if (Input.GetMouseButtonDown(0)) { // detecting raycast
                var ray = rayCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit info;
                if (Physics.Raycast(ray, out info, 200, rayMask)) {
                    var hit = info.collider.gameObject;
                    if (hit.CompareTag("Unit")) {
                        for (int i = 0; i < circles.Length; i++) {
                            if (circles[i].gameObject == hit) {
                                isDragging = true;
                                index = i;
                                // The circle's first child is the unit sprite that follows the
                                // pointer; the circle itself stays put as the drop target.
                                draggedObject = circles[i].transform.GetChild(0);
                                var widget = draggedObject.GetComponent<UIWidget>();
                                widget.depth = depthFront;
                                initPos = draggedObject.position;
                                initTouch = info.point;
                                break;
                            }
                        }
                    }
                }
            } else if (Input.GetMouseButton(0)) { // moving object
                if (isDragging) {
                    var ray = rayCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit info;
                    if (Physics.Raycast(ray, out info, 200, rayMask)) {
                        if (!moved) {
                            // A squared distance above 0.05 (about 0.22 world units) counts as a
                            // drag, so a small jitter on a tap still counts as a tap and clears
                            // the slot.
                            if ((info.point - initTouch).sqrMagnitude > 0.05f) {
                                moved = true;
                            }
                        }
                        draggedObject.position = info.point;
                    }
                }
            } else if (Input.GetMouseButtonUp(0) && isDragging) { // detecting raycast touch up
                var ray = rayCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit info;
                if (Physics.Raycast(ray, out info, 200, rayMask)) {
                    var hit = info.collider.gameObject;
                    if (hit.CompareTag("Unit")) {
                        isDragging = true;
                        var currIndex = -1;
                        for (int i = 0; i < circles.Length; i++) {
                            if (circles[i].gameObject == hit) {
                                currIndex = i;
                                break;
                            }
                        }
                        if (currIndex == index) {
                            if (!moved) {
                                unitIDs[index] = 0;
                                AzureSoundManager2D.PlaySFX("SFX_Unassign");
                                RefreshFormation();
                            }
                        } else if (currIndex > -1) {
                            var temp = unitIDs[index];
                            unitIDs[index] = unitIDs[currIndex];
                            unitIDs[currIndex] = temp;
                            AzureSoundManager2D.PlaySFX("SFX_Assign");
                            RefreshFormation();
                        }
                    }
                }
                // The dragged sprite always snaps back to its starting place; a swap is shown by
                // RefreshFormation reassigning sprite names, not by moving objects.
                isDragging = false;
                if (draggedObject != null) {
                    draggedObject.position = initPos;
                    draggedObject.GetComponent<UIWidget>().depth = depthDefault;
                }
                draggedObject = null;
                moved = false;
            }
            yield return null;
        }
    }

    /* Rewards */

    public void Claim() {
        // Ignored while a claim is still animating, so one reward cannot be claimed twice.
        if (isClaiming) { return; }
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        StartCoroutine(PlayClaimAnimation());
    }

    /// <summary>
    /// Grants the reward at highlightIndex. Chests and heroes fade the paper out, resolve the
    /// reward id, record the claim, wait for the box animation callback, then refresh the list and
    /// fade back in; sapphires play their bonus animation instead. In both paths the claim is saved
    /// before the animation finishes.
    /// </summary>
    private System.Collections.IEnumerator PlayClaimAnimation() {
        isClaiming = true;
        var boxSprite = string.Empty;
        var rewardID = 1;
        switch (rewards[highlightIndex].RewardType) {
            case PlayerReward.Type.Equipment:
            case PlayerReward.Type.Hero:
                yield return StartCoroutine(FadePaperAndReward(true));

                if (rewards[highlightIndex].RewardType == PlayerReward.Type.Equipment) {
                    var type = rewards[highlightIndex].RewardValue;
                    boxSprite = ZenvonixConstants.CHEST_SPRITE_NAMES[(ZenvonixConstants.CHEST)type];
                    // A chest value of 6 opens a mystery box; other values open that equipment box
                    // type, and the returned id is what the box animation shows.
                    rewardID = type == 6 ? // mystery box
                        PlayerController.Instance.OpenMysteryBox() :
                        PlayerController.Instance.OpenEquipmentBox(type);
                } else {
                    boxSprite = ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER];
                    rewardID = rewards[highlightIndex].RewardValue;
                    Data.UnlockHero(rewardID);
                }

                Data.SaveRewardPVP();
                isWaiting = true;
                openBoxController.Animate(boxSprite, rewardID, true, () => ClaimedCallback());
                while (isWaiting) { yield return null; }
                UpdateRewardList();

                yield return StartCoroutine(FadePaperAndReward(false));
                break;
            case PlayerReward.Type.Sapphire:
                var routine = sapphireAnim.Play(rewards[highlightIndex].RewardValue);
                Data.SaveRewardPVP();
                yield return routine;
                UpdateRewardList();
                break;
        }
        isClaiming = false;
    }

    /// <summary>
    /// fade=true hides (alpha 1 to 0) and fade=false shows, the reverse sense of the parameter in
    /// FadePanel(UIPanel, bool).
    /// </summary>
    private System.Collections.IEnumerator FadePaperAndReward(bool fade) {
        var t = 0f;
        var dur = 0.1f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            var alpha = fade ? 1f - (t / dur) : t / dur;
            backgroundPaper.alpha = alpha;
            rewardPanel.alpha = alpha;
            yield return null;
        }
    }

    private void ClaimedCallback() {
        isWaiting = false;
    }

    /// <summary>
    /// Re-reads the next unclaimed index from Data and redraws the list around it.
    /// </summary>
    private void UpdateRewardList() {
        highlightIndex = Data.GetRewardPVPIndex();
        UpdateRewardList(highlightIndex);
    }

    /// <summary>
    /// Colors each row by its position against idx: rows before it read "Claimed", the row at idx
    /// is current, later rows are disabled, and medals up to idx stay in full color. Example with
    /// five rewards and idx 2: rows 0 and 1 claimed, row 2 current, rows 3 and 4 gray.
    /// </summary>
    private void UpdateRewardList(int idx) {
        for (int i = 0; i < rewards.Length; i++) {
            rewardRequirements[i].text = rewards[i].Requirement.ToString();
            var labelColor = Color.white;
            var frameColor = Color.white;
            if (idx > i) {
                rewardLabels[i].text = "Claimed";
                labelColor = textColorClaimed;
                frameColor = frameColorClaimed;
            } else {
                rewardLabels[i].text = rewards[i].RewardName;
                labelColor = idx == i ? textColorCurrent : textColorDisabled;
                frameColor = idx == i ? frameColorCurrent : frameColorDisabled;
            }
            rewardFrames[i].color = frameColor;
            rewardLabels[i].color = labelColor;
            rewardRequirements[i].color = labelColor;
            rewardMedals[i].color = idx >= i ? medalColorNormal : medalColorGray;
        }

        var showClaim = idx < rewards.Length;
        // The claim button stays blocked while the current reward's requirement exceeds the
        // player's points.
        claimBlocker.SetActive(showClaim ? rewards[idx].Requirement > ParseUser.CurrentUser.Get<int>("point") : false);
        claimButton.SetActive(showClaim);
        requirementMedalFrame.SetActive(showClaim);
        requirementFrame.SetActive(showClaim);
        claimed.SetActive(!showClaim);

        // When every reward is claimed (idx equals rewards.Length), idx is clamped to the last
        // entry so the preview still shows the final reward.
        if (idx >= rewards.Length) { idx = rewards.Length - 1; }
        medalRequirement.text = rewards[idx].Requirement.ToString();
        switch (rewards[idx].RewardType) {
            case PlayerReward.Type.Equipment:
                chestReward.gameObject.SetActive(true);
                chestReward.spriteName = ZenvonixConstants.CHEST_SPRITE_NAMES[(ZenvonixConstants.CHEST)rewards[idx].RewardValue];
                unitReward.gameObject.SetActive(false);
                sapphireReward.gameObject.SetActive(false);
                break;
            case PlayerReward.Type.Hero:
                chestReward.gameObject.SetActive(false);
                unitReward.gameObject.SetActive(true);
                sapphireReward.gameObject.SetActive(false);
                break;
            case PlayerReward.Type.Sapphire:
                chestReward.gameObject.SetActive(false);
                unitReward.gameObject.SetActive(false);
                sapphireReward.gameObject.SetActive(true);
                break;
        }
    }

    /* Window */

    private void ShowWindow(string info) {
        // Hides the connecting overlay first, which also lets input through again, then shows the
        // message.
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        ShowConnecting(false);
        winPanel.gameObject.SetActive(true);
        infoText.text = info;
    }

    private void HideWindow() {
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        winPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The overlay and allowInput move together, so FormationInput pauses whenever the overlay is
    /// up.
    /// </summary>
    private void ShowConnecting(bool show) {
        conPanel.gameObject.SetActive(show);
        allowInput = !show;
    }

    /* Misc */

    private void EnableInput(bool enable) {
        // Turning off the UI camera stops it from delivering clicks to every button of this menu.
        cam.enabled = enable;
    }

    /// <summary>
    /// Objects in disabled are hidden while the PVP panel is open and restored when it closes.
    /// </summary>
    private void EnableCity(bool enable) {
        for (int i = 0; i < disabled.Length; i++) {
            disabled[i].SetActive(enable);
        }
    }

    /// <summary>
    /// Ticks once per second for as long as the panel is open. Each tick updates the refresh
    /// cooldown, shows either the time to the ticket reset or "Resetting...", and advances
    /// currentTime by one second. Once the reset time has passed, it runs SyncTicket on each tick
    /// while the front page is shown, until SyncData moves refreshTicketTime forward.
    /// </summary>
    private System.Collections.IEnumerator RunCountdownTicket() {
        while (true) {
            UpdateRefreshEnemy();
            if (refreshTicketTime.CompareTo(currentTime) < 0) {
                ticketResetLabel.text = "Resetting...";
                yield return new WaitForSeconds(1);
                if (currentPage == Page.Front) {
                    yield return StartCoroutine(RunModule(SyncTicket()));
                }
            } else {
                ticketResetLabel.text = GetNextReset();
                yield return new WaitForSeconds(1);
            }
            currentTime = currentTime.AddSeconds(1);
        }
    }

    #endregion

    #region overrider

    /// <summary>
    /// Players below rank 4 see only the locked notice; otherwise the login and show sequence runs.
    /// Returns null while a fade animation is playing.
    /// </summary>
    public override Coroutine Show() {
        if (isAnimating) { return null; }
        if (PlayerController.Instance.GetRank() < 4) {
            return StartCoroutine(StartShowingLocked());
        } else {
            return StartCoroutine(StartShowing());
        }
    }

    /// <summary>
    /// Does nothing unless PVP is unlocked; the formation is saved before the panel fades away.
    /// </summary>
    public override Coroutine Hide() {
        if (isAnimating || !Data.LoadPVPUnlock()) { return null; }
        SaveFormation();
        return StartCoroutine(StartHiding());
    }

    /// <summary>
    /// Fades the main PVP panel over 0.3 s; fade=true lowers alpha to 0 and false raises it to 1.
    /// </summary>
    private System.Collections.IEnumerator FadePanel(bool fade) {
        var t = 0f;
        var dur = 0.3f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            panel.alpha = fade ? 1f - (t / dur) : t / dur;
            yield return null;
        }
    }

    /// <summary>
    /// The panel appears only if login left a current user; otherwise LoginOrRegister has already
    /// shown the error window.
    /// </summary>
    private System.Collections.IEnumerator StartShowing() {
        yield return StartCoroutine(LoginOrRegister());
        if (ParseUser.CurrentUser != null) {
            panel.gameObject.SetActive(true);

            ShowFrontPageInstant();

            // Started once per showing; StartHiding stops it and clears the handle.
            if (ticketCountdown == null) {
                ticketCountdown = RunCountdownTicket();
                StartCoroutine(ticketCountdown);
            }

            yield return StartCoroutine(FadePanel(false));
            EnableCity(false);
        }
    }

    /// <summary>
    /// The city is restored before the fade so it is already visible behind the fading panel.
    /// </summary>
    private System.Collections.IEnumerator StartHiding() {
        EnableCity(true);
        if (ticketCountdown != null) {
            StopCoroutine(ticketCountdown);
            ticketCountdown = null;
        }
        yield return StartCoroutine(FadePanel(true));
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades the locked notice in over 0.3 s, holds it 1 s, and fades it out; isAnimating keeps
    /// Show from starting another sequence meanwhile.
    /// </summary>
    private System.Collections.IEnumerator StartShowingLocked() {
        isAnimating = true;
        lockedPanel.gameObject.SetActive(true);
        var t = 0f;
        var dur = 0.3f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            lockedPanel.alpha = t / dur;
            yield return null;
        }
        yield return new WaitForSeconds(1);

        t = 0f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            lockedPanel.alpha = 1f - (t / dur);
            yield return null;
        }
        lockedPanel.gameObject.SetActive(false);
        isAnimating = false;
    }

    #endregion

    #region formation panel

    /// <summary>
    /// Parses the saved team "id:equipment|id:equipment|..." and keeps only the ids. Example
    /// "9:3|5:0|1:0|2:0" gives {9,5,1,2}. The string needs at least four parts and numeric ids.
    /// </summary>
    private void LoadFormation() {
        var formationString = Data.LoadPvpTeam();
        var parts = formationString.Split("|".ToCharArray());
        for (int i = 0; i < unitIDs.Length; i++) {
            var subParts = parts[i].Split(":".ToCharArray());
            var id = int.Parse(subParts[0]);
            unitIDs[i] = id;
        }
    }

    /// <summary>
    /// Opens the formation editor: slots and buttons are redrawn, the panel fades in, and the drag
    /// input coroutine starts.
    /// </summary>
    public void ShowFormation() {
        if (isAnimating) { return; }
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        RefreshFormation();
        StartCoroutine(FadeFormation(formPanel, true));
        formationInputEnabled = true;
        StartCoroutine(FormationInput());
    }

    /// <summary>
    /// Stopping formationInputEnabled ends FormationInput on its next frame; the team is saved as
    /// the panel fades out.
    /// </summary>
    public void HideFormation() {
        if (isAnimating) { return; }
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2]);
        formationInputEnabled = false;
        StartCoroutine(FadeFormation(formPanel, false));
        SaveFormation();
    }

    /// <summary>
    /// Redraws the editor: every unit button is refreshed and deselected, then the buttons whose
    /// unit sits in a slot are selected again. Slots with id 0 or less are hidden; others show the
    /// unit's name as their sprite.
    /// </summary>
    public void RefreshFormation() {
        for (int i = 0; i < unitButtons.Length; i++) {
            unitButtons[i].UpdateItem();
            unitButtons[i].Select(false);
        }
        unitGrid.Reposition();

        for (int i = 0; i < units.Length; i++) {
            if (unitIDs[i] <= 0) {
                units[i].gameObject.SetActive(false);
            } else {
                units[i].gameObject.SetActive(true);
                units[i].spriteName = ZenvonixData.UnitDictionary[unitIDs[i]].Name;
                for (int j = 0; j < unitButtons.Length; j++) {
                    if (unitIDs[i] == unitButtons[j].unitID) {
                        unitButtons[j].Select(true);
                    }
                }
            }
        }

        saveBlocker.SetActive(false);
    }

    /* Enemy Formation */

    public void ShowFormationEnemy() {
        // Shows the formation of currentEnemy, which is set when an opponent is found during login
        // or refresh.
        if (isAnimating) { return; }
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        StartCoroutine(FadeFormation(enemyFormationPanel, true));
        UpdateFormationEnemy(currentEnemy.FormationArray);
    }

    public void HideFormationEnemy() {
        if (isAnimating) { return; }
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2]);
        StartCoroutine(FadeFormation(enemyFormationPanel, false));
    }

    /// <summary>
    /// The parameter shadows the unitIDs field, so this draws the enemy's ids and leaves the
    /// player's formation untouched.
    /// </summary>
    private void UpdateFormationEnemy(int[] unitIDs) {
        for (int i = 0; i < enemyUnits.Length; i++) {
            enemyUnits[i].spriteName = ZenvonixData.UnitDictionary[unitIDs[i]].Name;
        }
    }

    /// <summary>
    /// Fades a formation panel over 0.3 s with input and other animations blocked; the panel is
    /// deactivated only after a fade-out.
    /// </summary>
    private System.Collections.IEnumerator FadeFormation(UIPanel panel, bool show) {
        isAnimating = true;
        EnableInput(false);
        panel.gameObject.SetActive(true);
        var t = 0f;
        var dur = 0.3f;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) { t = dur; }
            panel.alpha = show ? t / dur : 1f - t / dur;
            yield return null;
        }
        if (!show) { panel.gameObject.SetActive(false); }
        EnableInput(true);
        isAnimating = false;
    }

    #endregion

    #region front page

    private void ClaimReward() {

    }

    /* synchronization */

    private string GeneratePassword() {
        // Password derived from the device identifier, so Register and Login produce the same
        // value on the same device.
        return GeneratePassword(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Each character is XORed with a key that starts at 5 and grows by 45 per position, giving
    /// output the same length as the input; equal inputs always give equal output.
    /// </summary>
    private string GeneratePassword(string usn) {
        string k = usn, e = "";
        char[] ek = new char[k.Length];
        int z = 5;
        for (int i = 0; i < k.Length; i++) {
            ek[i] = (char)(k[i] ^ z);
            z += 45;
        }
        e = new string(ek);
        return e;
    }

    /* team name */

    public void PromptName() {
        // Only one keyboard session at a time.
        if (isRenaming) { return; }
        StartCoroutine(WaitKeyboardInput());
    }

    /// <summary>
    /// Edits the team name with the on-screen keyboard. The "Tap here" placeholder starts as an
    /// empty field, the text is cut to 14 characters and mirrored into the label as it is typed,
    /// and on completion it is trimmed, with an empty result becoming "Anon".
    /// </summary>
    private System.Collections.IEnumerator WaitKeyboardInput() {
        isRenaming = true;
        TouchScreenKeyboard.hideInput = false;
        var defaultText = teamName.text == "Tap here" ? string.Empty : teamName.text;
        var keyboard = TouchScreenKeyboard.Open(defaultText, TouchScreenKeyboardType.Default, false, false);

        var lastText = string.Empty;
        while (keyboard.active) {
            if (lastText != keyboard.text) {
                if (keyboard.text.Length > 14) {
                    keyboard.text = keyboard.text.Substring(0, 14);
                }

                lastText = keyboard.text;
                teamName.text = keyboard.text;
            }
            yield return null;
        }

        if (keyboard.done) {
            teamName.text = keyboard.text.Trim();
            if (teamName.text.Length == 0) { teamName.text = "Anon"; }
        }

        isRenaming = false;
    }

    /* refresh tickets */

    private System.Collections.IEnumerator RunRefreshTickets() {
        // Buys a full set of tickets through the cloud function. On success the sapphire cost is
        // taken locally, the label reads 5 of 5, the purchase is recorded in Data, and the user is
        // re-fetched so the ticket fields match the server.
        var task = ParseCloud.CallFunctionAsync<string>("RefreshTicket", null);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            PlayerController.Instance.ReduceSapphire(refreshCost);
            playerTicket.text = "5 / 5 Tickets";
            Data.SaveRefreshTicket();
            yield return StartCoroutine(SyncData(true, false));
            AzureSoundManager2D.PlaySFX("SFX_Purchase");
        } else {
            ShowWindow(NetworkError);
        }
    }

    /// <summary>
    /// Formats the time left to refreshTicketTime as HH:MM:SS with zero padding; a reset time at or
    /// before currentTime shows 00:00:00. Example: 3 h 7 min 5 s left gives "Reset in 03:07:05".
    /// </summary>
    private string GetNextReset() {
        var str = "Reset in ";
        if (DateTime.Compare(currentTime, refreshTicketTime) >= 0) {
            str += "00:00:00";
        } else {
            var span = refreshTicketTime - currentTime;
            int hour = span.Hours, minute = span.Minutes, second = span.Seconds;
            str += (hour < 10 ? "0" : string.Empty) + hour + ":" + (minute < 10 ? "0" : string.Empty) + minute + ":" + (second < 10 ? "0" : string.Empty) + second;
        }
        return str;
    }

    /// <summary>
    /// Asks the server whether tickets have been reset; only a true result re-fetches the user
    /// (which moves refreshTicketTime forward) and clears the local refresh record.
    /// </summary>
    private System.Collections.IEnumerator SyncTicket() {
        var task = ParseCloud.CallFunctionAsync<bool>("SyncTicket", null);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            if (task.Result) {
                yield return StartCoroutine(SyncData(true, false));
                Data.ResetRefreshTicket();
            }
        } else {
            ShowWindow(NetworkError);
        }
    }

    /* not enough ticket */

    public void ShowNotEnoughTicket(bool show) {
        notEnoughPanel.gameObject.SetActive(show);
    }

    public void HideNotEnoughTicket() {
        ShowNotEnoughTicket(false);
    }

    /* refresh tickets */

    public void ShowConfirmRefresh() {
        // The confirm dialog shows the fixed refresh cost.
        AzureSoundManager2D.PlaySFX("REV3 pop up");
        confirmRefreshPanel.gameObject.SetActive(true);
        confirmRefreshPriceLabel.text = refreshCost.ToString();
    }

    public void HideConfirmRefresh() {
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        confirmRefreshPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The sapphire balance is checked locally before any server call; a short balance opens the
    /// not-enough-jewels window instead.
    /// </summary>
    public void RefreshTickets() {
        HideConfirmRefresh();
        if (PlayerController.Instance.CanReduceSapphire(refreshCost)) {
            StartCoroutine(RunModule(RunRefreshTickets()));
        } else {
            NotEnoughJewelController.Show();
        }
    }

    #endregion

    #region front — formation

    /// <summary>
    /// Stores the team in the same string format LoadFormation reads.
    /// </summary>
    public void SaveFormation() {
        string form = GetFormationString();
        Data.SavePvpTeam(form);
    }

    /// <summary>
    /// Builds "id:equipment" for each slot joined by '|'. Empty slots are written as unit 1, and
    /// only heroes carry an equipment value, others 0. Example {5,0,9,2}, with only 9 a hero, gives
    /// "5:0|1:0|9:&lt;equipment of 9&gt;|2:0".
    /// </summary>
    private string GetFormationString() {
        string formString = string.Empty;
        for (int i = 0; i < unitIDs.Length; i++) {
            var id = unitIDs[i] > 0 ? unitIDs[i] : 1;
            formString += id + ":";
            formString += ZenvonixData.UnitDictionary[id].IsHero() ? Data.LoadHeroEquipment(id) : 0;
            if (i < unitIDs.Length - 1) { formString += "|"; }
        }
        return formString;
    }

    #endregion

    #region front — do battle

    /// <summary>
    /// Saves and reloads the team so the server receives the stored string, then asks the server
    /// whether a battle may start; the answer is left in canBattle, and a failed call counts as
    /// false.
    /// </summary>
    private System.Collections.IEnumerator TryBattle() {
        SaveFormation();
        var form = Data.LoadPvpTeam();
        var bonus = PlayerController.Instance.GetRankBonus().ToString();
        var param = new Dictionary<string, object> {
            { "formation", form },
            { "bonus", bonus }
        };
        var task = ParseCloud.CallFunctionAsync<bool>("TryBattle", param);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            canBattle = task.Result;
        } else {
            canBattle = false;
            ShowWindow(NetworkError);
        }
    }

    /// <summary>
    /// Reports a stored win along with the rival power. Only on success is the pending result
    /// deleted and the return-to-PVP flag cleared, so a failed report stays stored for the next
    /// login.
    /// </summary>
    private System.Collections.IEnumerator RunWin() {
        var param = new Dictionary<string, object> {
            { "power", Data.LoadRivalPower() }
        };
        var task = ParseCloud.CallFunctionAsync<string>("Win", param);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            Communicator.ShouldGoToPVP = false;
            Data.DeletePvpResult();
            yield return StartCoroutine(SyncData(true, false));
        } else {
            ShowWindow(NetworkError);
        }
    }

    /// <summary>
    /// Same as RunWin but reports a loss.
    /// </summary>
    private System.Collections.IEnumerator RunLose() {
        var param = new Dictionary<string, object> {
            { "power", Data.LoadRivalPower() }
        };
        var task = ParseCloud.CallFunctionAsync<string>("Lose", param);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            Communicator.ShouldGoToPVP = false;
            Data.DeletePvpResult();
            yield return StartCoroutine(SyncData(true, false));
        } else {
            ShowWindow(NetworkError);
        }
    }

    #endregion

    #region functions

    /// <summary>
    /// Runs one network module with the connecting overlay shown. If another module is already
    /// running, this returns at once and the new module never starts.
    /// </summary>
    private System.Collections.IEnumerator RunModule(System.Collections.IEnumerator module) {
        if (runningModule == null) {
            ShowConnecting(true);
            runningModule = module;
            yield return StartCoroutine(runningModule);
            runningModule = null;
            ShowConnecting(false);
        }
    }

    /// <summary>
    /// Waits for a Parse task and records success in taskSuccess; faulted and canceled tasks both
    /// count as failure.
    /// </summary>
    private System.Collections.IEnumerator RunAndWaitTask(Task t) {
        while (!t.IsCompleted) yield return null;

        if (t.IsFaulted) {
            taskSuccess = false;
            foreach (var exp in t.Exception.InnerExceptions) {
            }
        } else if (t.IsCanceled) {
            taskSuccess = false;
        } else {
            taskSuccess = true;
        }
    }

    /// <summary>
    /// Ensures a logged-in user. The first open logs out and runs the full flow; later opens with a
    /// user only resync time and data. The full flow asks whether this device is registered,
    /// prompts for a name and signs up if not, or logs in if so, then reports any pending battle
    /// result, syncs data, finds an opponent, loads ranks and syncs time.
    /// </summary>
    private System.Collections.IEnumerator LoginOrRegister() {
        if (firstOpen) {
            ParseUser.LogOut();
            firstOpen = false;
        } else if (ParseUser.CurrentUser != null) {
            ShowConnecting(true);
            yield return StartCoroutine(SyncTime());
            yield return StartCoroutine(SyncData(false, false));
            ShowConnecting(false);
            yield break;
        }

        var success = false;
        var shouldRegister = false;
        ShowConnecting(true);

        var param = new Dictionary<string, object>() {
            { "username", SystemInfo.deviceUniqueIdentifier }
        };
        var hasRegisteredTask = ParseCloud.CallFunctionAsync<bool>("HasRegistered", param);
        while (!hasRegisteredTask.IsCompleted) yield return null;
        if (!hasRegisteredTask.IsCanceled && !hasRegisteredTask.IsFaulted) {
            shouldRegister = !hasRegisteredTask.Result;
            success = true;
        } else {
            success = false;
        }

        if (success && shouldRegister) {
            ShowConnecting(false);
            yield return StartCoroutine(PromptTeamName());
            ShowConnecting(true);
            yield return StartCoroutine(Register(teamName.text));
            success = taskSuccess;
        } else if (success && !shouldRegister) {
            yield return StartCoroutine(Login());
            success = taskSuccess;
        }

        if (success) {
            int pvpResult = Data.LoadPvpResult();
            // A positive stored result is a win, a negative one a loss, and zero means nothing is
            // pending.
            if (pvpResult > 0) {
                yield return StartCoroutine(RunWin());
            } else if (pvpResult < 0) {
                yield return StartCoroutine(RunLose());
            }
            yield return StartCoroutine(SyncData(false, false));
            // Sets currentEnemy, which the enemy formation panel and RunBattle read later.
            yield return StartCoroutine(RunFindOpponent(false));
            yield return StartCoroutine(RunGetRank());
            yield return StartCoroutine(RunGetTopRanks());
            yield return StartCoroutine(SyncTime());
        } else {
            ShowWindow(NetworkError);
        }

        ShowConnecting(false);
    }

    /// <summary>
    /// Picks the highest threshold not above the points. Example: 200 points passes 0, 51 and 176,
    /// stops at 401, and uses FrameNameBlue; points below 51, negative included, stay grey.
    /// </summary>
    private void AdjustFrameColor(UISprite sprite, int currentMedal) {
        var idx = 0;
        for (int i = 0; i < FrameNames.Count; i++) {
            if (currentMedal >= FrameNames[i].Key) { idx = i; } else { break; }
        }
        sprite.spriteName = FrameNames[idx].Value;
    }

    /// <summary>
    /// Shows "MAX" when the rank table has no entry for the next rank, otherwise the rank number.
    /// </summary>
    private void AdjustRankLabel(UILabel label, int currentRank) {
        label.text = ZenvonixData.RankDictionary.ContainsKey(currentRank + 1) ? currentRank.ToString() : "MAX";
    }

    /// <summary>
    /// Fills the player labels from the current user, optionally re-fetching it from the server
    /// first; a failed fetch leaves the labels untouched and shows an error only if showError is
    /// set.
    /// </summary>
    private System.Collections.IEnumerator SyncData(bool updateFirst, bool showError) {
        if (updateFirst) {
            var t = ParseExtensions.FetchAsync<ParseUser>(ParseUser.CurrentUser);
            yield return StartCoroutine(RunAndWaitTask(t));
            if (!taskSuccess) {
                if (showError) { ShowWindow(NetworkError); }
                yield break;
            }
        }

        // load first from parse
        var data = new ParsePlayerData(ParseUser.CurrentUser);
        playerName.text = data.PlayerName;
        playerPoints.text = data.Points.ToString();
        AdjustRankLabel(playerRank, PlayerController.Instance.GetRank());
        AdjustFrameColor(playerFrame, data.Points);
        playerTicket.text = data.Ticket + " / 5 Tickets";
        // Tickets are capped at 5 in the label text; with none left, battle is blocked and the
        // refresh offer appears if Data allows it.
        promptRefreshButton.gameObject.SetActive(data.Ticket <= 0 && Data.CanRefreshTicket());
        battleBlocker.SetActive(data.Ticket <= 0);

        var z = ParseUser.CurrentUser.Get<DateTime>("lastTicket");
        // The next reset is midnight UTC of the day after lastTicket's calendar date; for example,
        // a lastTicket at 14:30 gives 00:00 of the next day.
        refreshTicketTime = new DateTime(z.Year, z.Month, z.Day, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
        UpdateRefreshEnemyTime();
    }

    /// <summary>
    /// Signs up a new user keyed by the device identifier, seeded with zero points, wins and
    /// losses, five tickets and a default four-slot formation in the "id:equipment|..." format.
    /// </summary>
    private System.Collections.IEnumerator Register(string teamName) {
        var user = new ParseUser() {
            Username = SystemInfo.deviceUniqueIdentifier,
            Password = GeneratePassword(),
        };

        user["playerName"] = teamName;
        user["playerLevel"] = PlayerController.Instance.GetRank();
        user["formation"] = 9 + ":" + Data.LoadHeroEquipment(9) + "|" +
        refreshEnemyInterval + ":" + Data.LoadHeroEquipment(refreshEnemyInterval) + "|1:0|2:0";
        user["bonus"] = PlayerController.Instance.GetRankBonus().ToString();
        user["point"] = 0;
        user["win"] = 0;
        user["lose"] = 0;
        user["ticket"] = 5;
        user["lastTicket"] = DateTime.Now;

        yield return StartCoroutine(RunAndWaitTask(user.SignUpAsync()));
    }

    /// <summary>
    /// Logs in with the same device identifier and derived password used by Register; the outcome
    /// is left in taskSuccess.
    /// </summary>
    private System.Collections.IEnumerator Login() {
        yield return StartCoroutine(RunAndWaitTask(ParseUser.LogInAsync(SystemInfo.deviceUniqueIdentifier, GeneratePassword(SystemInfo.deviceUniqueIdentifier))));
    }

    #endregion

    #region ranking

    /// <summary>
    /// Moves to the next page, wrapping from 4 back to 0; five pages of three match the 15 entries
    /// rankList is sized for.
    /// </summary>
    public void NextRankPage() {
        rankPage++;
        if (rankPage > 4) {
            rankPage = 0;
        }
        UpdateRanks();
        AzureSoundManager2D.PlaySFX("REV3 pop up");
    }

    public void PrevRankPage() {
        rankPage--;
        if (rankPage < 0) {
            rankPage = 4;
        }
        UpdateRanks();
        AzureSoundManager2D.PlaySFX("REV3 pop up");
    }

    /// <summary>
    /// Shows three entries of the current page. Example: rankPage 2 shows list indices 6, 7 and 8
    /// as ranks 7, 8 and 9, and hides items past the end of the list.
    /// </summary>
    private void UpdateRanks() {
        for (int i = 0; i < 3; i++) {
            var idx = rankPage * 3 + i;
            rankItems[i].gameObject.SetActive(idx < rankList.Count);
            if (idx < rankList.Count) { rankItems[i].UpdateInfo(rankList[idx], idx + 1); }
        }
    }

    /// <summary>
    /// The list is replaced only when the call succeeds; each returned item is cast to ParseUser.
    /// </summary>
    private System.Collections.IEnumerator RunGetTopRanks() {
        var task = ParseCloud.CallFunctionAsync<IEnumerable<object>>("GetTopRanks", null);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            rankList.Clear();
            foreach (ParseUser user in task.Result) {
                rankList.Add(new ParsePlayerData(user));
            }
        } else {
            ShowWindow(NetworkError);
        }
    }

    private System.Collections.IEnumerator RunGetRank() {
        var task = ParseCloud.CallFunctionAsync<int>("GetRank", null);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            // A rank of 0 or less is shown as "-".
            myRankLabel.text = task.Result > 0 ? task.Result.ToString() : "-";
        } else {
            ShowWindow(NetworkError);
        }
    }

    #endregion

    #region vs mode

    /// <summary>
    /// Manual opponent refresh; the cooldown blocker covers this button until refreshEnemyTime
    /// passes.
    /// </summary>
    public void RefreshEnemy() {
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
        StartCoroutine(RunRefreshEnemy());
    }

    /// <summary>
    /// Shows the cooldown as MM:SS until refreshEnemyTime; for example, 7 seconds left shows
    /// "Cooldown 00:07" and the blocker stays active.
    /// </summary>
    private void UpdateRefreshEnemy() {
        var span = refreshEnemyTime - currentTime;
        var ready = span.TotalSeconds <= 0;
        refreshBlocker.SetActive(!ready);
        int minute = span.Minutes, second = span.Seconds;
        refreshCooldown.text = ready ? string.Empty : "Cooldown " + (minute > 9 ? minute.ToString() : "0" + minute) + ":" + (second > 9 ? second.ToString() : "0" + second);
    }

    /// <summary>
    /// The cooldown ends refreshEnemyInterval seconds after the last refresh time stored in Data.
    /// </summary>
    private void UpdateRefreshEnemyTime() {
        refreshEnemyTime = Data.LoadTime().AddSeconds(refreshEnemyInterval);
    }

    /// <summary>
    /// After the search, the current time is stored as the last refresh and the cooldown is
    /// restarted from it.
    /// </summary>
    private System.Collections.IEnumerator RunRefreshEnemy() {
        ShowConnecting(true);
        yield return StartCoroutine(RunModule(RunFindOpponent(true)));
        Data.SaveTime(currentTime);
        UpdateRefreshEnemyTime();
        ShowConnecting(false);
    }

    /// <summary>
    /// Asks for an opponent; a null result falls back to a random opponent before the display
    /// updates. With animate the labels fade out and back in, as on a manual refresh.
    /// </summary>
    private System.Collections.IEnumerator RunFindOpponent(bool animate) {
        var task = ParseCloud.CallFunctionAsync<ParseUser>("FindOpponent", null);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            if (task.Result == null) {  // no trophy user
                yield return StartCoroutine(RunFindRandomOpponent());
                UpdateEnemyInfo(animate);
            } else {
                currentEnemy = new ParsePlayerData(task.Result);
                UpdateEnemyInfo(animate);
            }
        } else {
            ShowWindow(NetworkError);
        }
    }

    private System.Collections.IEnumerator RunFindRandomOpponent() {
        var task = ParseCloud.CallFunctionAsync<ParseUser>("FindRandomOpponent", null);
        while (!task.IsCompleted) yield return null;
        if (!task.IsCanceled && !task.IsFaulted) {
            currentEnemy = new ParsePlayerData(task.Result);
        } else {
            ShowWindow(NetworkError);
        }
    }

    private void UpdateEnemyInfo(bool animate) {
        if (animate) { AzureSoundManager2D.PlaySFX("REV3 quest-kertas"); }
        StartCoroutine(AnimateEnemyInfo(animate));
    }

    /// <summary>
    /// With animate, the labels fade out over 0.5 s with input blocked, the new values are set, and
    /// they fade back in; without it the values are set at once.
    /// </summary>
    private System.Collections.IEnumerator AnimateEnemyInfo(bool animate) {
        var t = 0f;
        var dur = 0.5f;

        if (animate) {
            EnableInput(false);
            while (t < dur) {
                t += Time.deltaTime;
                if (t > dur) { t = dur; }
                var tDur = 1f - t / dur;
                enemyName.alpha = tDur;
                enemyPoints.alpha = tDur;
                enemyRank.alpha = tDur;
                enemyFrame.alpha = tDur;
                yield return null;
            }
        }

        enemyName.text = currentEnemy.PlayerName;
        enemyPoints.text = currentEnemy.Points.ToString();
        AdjustRankLabel(enemyRank, currentEnemy.PlayerLevel);
        AdjustFrameColor(enemyFrame, currentEnemy.Points);

        if (animate) {
            t = 0f;
            while (t < dur) {
                t += Time.deltaTime;
                if (t > dur) { t = dur; }
                var tDur = t / dur;
                enemyName.alpha = tDur;
                enemyPoints.alpha = tDur;
                enemyRank.alpha = tDur;
                enemyFrame.alpha = tDur;
                yield return null;
            }
            EnableInput(true);
        }
    }

    public void DoBattle() {
        AzureSoundManager2D.PlaySFX("ButtonPvpBattle");
        StartCoroutine(RunModule(RunBattle()));
    }

    /// <summary>
    /// The cached ticket count is checked first, then the server must approve the battle. On
    /// approval, the team, rival data and a rival power of +1, -1 or 0 (rival has more, fewer or
    /// equal points) are placed in Communicator before the battle scene loads; a refusal shows the
    /// not-enough-ticket panel.
    /// </summary>
    private System.Collections.IEnumerator RunBattle() {
        if (ParseUser.CurrentUser.Get<int>("ticket") > 0) {
            yield return StartCoroutine(TryBattle());
            if (canBattle) {
                Communicator.Mode = Communicator.GameMode.PVP;
                Communicator.FortressLevel = 0;
                Communicator.RivalTeam = currentEnemy.Formation;
                Communicator.RivalBonus = currentEnemy.Bonus;
                Communicator.PlayerTeam = Data.LoadPvpTeam();
                Communicator.CurrentRegion = 100;
                if (currentEnemy.Points > ParseUser.CurrentUser.Get<int>("point")) {
                    Data.SaveRivalPower(1);
                } else if (currentEnemy.Points < ParseUser.CurrentUser.Get<int>("point")) {
                    Data.SaveRivalPower(-1);
                } else {
                    Data.SaveRivalPower(0);
                }
                LoadingController.LoadLevel("BattleSimulator");
            } else {
                ShowNotEnoughTicket(true);
            }
        } else {
            ShowNotEnoughTicket(true);
        }
    }

    #endregion
}
