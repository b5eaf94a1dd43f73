using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle scene's state machine. It sets both sides up from Communicator, takes the player's
/// touches (a swipe views a side, a tap selects, targets or organizes) and runs the turns: the
/// player acts with any units until Skip, then the AI acts until it finds nothing worth doing. Each
/// side's upkeep (poison, ailments, buffs, AP and HP regen) runs at the end of its own turn, and the
/// weather may strike after the AI's. A side with no living unit outside the reserve has lost.
/// </summary>
[AddComponentMenu("Ingame/InGameInputController")]
public class InGameInputController : MonoBehaviour {
    public enum STATE {
        NONE, ACTION, TARGETING, TARGETING_SKILL, TARGETING_ITEM, USING_ITEM, INVENTORY, ORGANIZE, CONFIRM,
        VIEW, VIEW_ENEMY, BATTLE, RESULT
    }

    // PVP teams carry no levels; their units fight at the top level, as the dungeon squad does.
    private const int PVP_LEVEL = 5;
    private const float CAMERA_DURATION = 0.5f;

    // Six slots a side in BattlePosition order: 0-1 front, 2-3 back, 4-5 reserve.
    public InGameCharacter[] allies;
    public InGameCharacter[] enemies;
    public BattlePosition[] allyPositions;
    public BattlePosition[] enemyPositions;
    public ObjectTweener cameraTweener;
    public Camera mainCam;

    public event Action<STATE> StateChanged;
    public event Action<InGameCharacter> CharacterChanged;
    // The skill and the user's level of it.
    public event Action<SkillData, int> SkillChanged;
    public event Action<ItemData> ItemChanged;
    // Item uses left in this battle.
    public event Action<int> ItemUsed;
    // true when the player won.
    public static event Action<bool> BattleOver;
    public static event Action DungeonOver;
    public static event Action<bool> BattlefieldChanged;
    public static event Action UnitsChanged;

    private static InGameInputController instance;

    private STATE state;
    private bool isInputEnabled = true;
    private InGameCharacter selectedCharacter;
    private InGameCharacter selectedTarget;
    private SkillData selectedSkill;
    private int skillIndex;
    private ItemData selectedItem;
    private int itemsLeft;
    private bool isOrganized;
    private bool isPressed;
    private Vector3 pressPosition;
    private Vector3 cameraStart;
    private ZenvonixBattleAI ai;
    private BattleAnimationController battleAnim;
    private InGameEffectsModule effects;
    private BattleResultController resultController;
    private DungeonGameOverController dungeonGameOver;

    #region Properties
    /// <summary>
    /// Found on first use, since some components subscribe in their own Awake. A destroyed instance
    /// is kept until a new one exists, so components torn down with the scene can still unsubscribe.
    /// </summary>
    public static InGameInputController Instance {
        get {
            if (instance == null) {
                InGameInputController found = FindObjectOfType<InGameInputController>();
                if (found != null)
                    instance = found;
            }
            return instance;
        }
    }

    public bool IsInputEnabled {
        get { return isInputEnabled; }
        set { isInputEnabled = value; }
    }

    public InGameCharacter SelectedCharacter {
        get { return selectedCharacter; }
        set {
            selectedCharacter = value;
            if (CharacterChanged != null)
                CharacterChanged(value);
        }
    }

    public InGameCharacter SelectedTarget {
        get { return selectedTarget; }
        set { selectedTarget = value; }
    }

    public SkillData SelectedSkill {
        get { return selectedSkill; }
    }

    public int SkillIndex {
        get { return skillIndex; }
    }
    #endregion

    #region Setup
    /// <summary>
    /// Hands every character its unit before the characters' Start builds them.
    /// </summary>
    void Awake() {
        instance = this;

        bool pvp = Communicator.IsPVP;
        int[] allyEquips = new int[allies.Length];
        int[] enemyEquips = new int[enemies.Length];
        IngameHandicap[] handicaps = new IngameHandicap[enemies.Length];
        List<Character> allyUnits = pvp ? ParseTeam(Communicator.PlayerTeam, allyEquips) : Communicator.Allies;
        List<Character> enemyUnits = pvp ? ParseTeam(Communicator.RivalTeam, enemyEquips) : Communicator.Enemies;

        if (Communicator.IsDungeon) {
            enemyUnits = TakeWave(handicaps);
        }
        else if (Communicator.IsCampaign && ZenvonixConstants.HANDICAPS.ContainsKey(Data.GetLastStage())) {
            // The rulers' armies get the handicap of the stage being played.
            for (int i = 0; i < handicaps.Length; i++)
                handicaps[i] = ZenvonixConstants.HANDICAPS[Data.GetLastStage()];
        }

        for (int i = 0; i < allies.Length; i++) {
            Character unit = UnitAt(allyUnits, i);
            SetUp(allies[i], allyPositions[i], unit, pvp ? allyEquips[i] : Equipment(unit, false), null, false);
        }
        for (int i = 0; i < enemies.Length; i++) {
            Character unit = UnitAt(enemyUnits, i);
            SetUp(enemies[i], enemyPositions[i], unit, pvp ? enemyEquips[i] : Equipment(unit, true), handicaps[i], true);
        }
    }

    IEnumerator Start() {
        battleAnim = FindObjectOfType<BattleAnimationController>();
        effects = FindObjectOfType<InGameEffectsModule>();
        resultController = FindObjectOfType<BattleResultController>();
        dungeonGameOver = FindObjectOfType<DungeonGameOverController>();
        cameraStart = cameraTweener.transform.position;
        ai = new ZenvonixBattleAI(enemyPositions, allyPositions);
        itemsLeft = Communicator.IsPVP ? ZenvonixConstants.ITEM_USAGE_MAX_PVP :
            (Communicator.IsDungeon ? ZenvonixConstants.ITEM_USAGE_MAX_DUNGEON : ZenvonixConstants.ITEM_USAGE_MAX_SKIRMISH);

        // One frame lets every character build itself before the effects are loaded for them, and
        // every scene script subscribe before the battle's opening state is raised.
        yield return null;
        ChangeState(STATE.BATTLE);
        if (UnitsChanged != null)
            UnitsChanged();

        while (LoadingController.IsLoading)
            yield return null;

        BattleMiddleTextAnimation.Play(Communicator.IsDungeon ? "WAVE " + DungeonController.Wave : "BATTLE START");
        while (BattleMiddleTextAnimation.IsPlaying)
            yield return null;

        ChangeState(STATE.NONE);
        TutorialController.Begin();
    }

    void SetUp(InGameCharacter chara, BattlePosition pos, Character unit, int equipmentID, IngameHandicap handicap, bool enemy) {
        chara.isEnemy = enemy;
        chara.isDebugMode = false;
        chara.BaseChar = unit;
        chara.equipmentID = equipmentID;
        chara.ApplyHandicap(handicap);
        chara.SetBattlePositionAndTeleport(pos);
        if (enemy)
            chara.SetAlliesAndEnemies(ref enemies, ref allies);
        else
            chara.SetAlliesAndEnemies(ref allies, ref enemies);
    }

    static Character UnitAt(List<Character> units, int index) {
        return units != null && index < units.Count ? units[index] : null;
    }

    /// <summary>
    /// Heroes carry the equipment of their pair in a campaign, and their saved equipment in the
    /// dungeon squad.
    /// </summary>
    static int Equipment(Character unit, bool enemy) {
        if (unit == null)
            return 0;
        if (Communicator.IsDungeon)
            return (!enemy && unit.IsHero) ? Data.LoadHeroEquipment(unit.ID) : 0;
        return enemy ? Communicator.GetEquipmentEnemy(unit.ID) : Communicator.GetEquipmentAlly(unit.ID);
    }

    /// <summary>
    /// A PVP team is "id:equipment|id:equipment|..." in slot order.
    /// </summary>
    static List<Character> ParseTeam(string team, int[] equips) {
        string[] members = team.Split('|');
        List<Character> units = new List<Character>(members.Length);
        for (int i = 0; i < members.Length; i++) {
            string[] parts = members[i].Split(':');
            units.Add(new Character(int.Parse(parts[0]), PVP_LEVEL, PVP_LEVEL, PVP_LEVEL));
            equips[i] = int.Parse(parts[1]);
        }
        return units;
    }

    static List<Character> TakeWave(IngameHandicap[] handicaps) {
        List<KeyValuePair<Character, IngameHandicap>> wave = DungeonController.GetEnemies();
        List<Character> units = new List<Character>(wave.Count);
        for (int i = 0; i < wave.Count; i++) {
            units.Add(wave[i].Key);
            handicaps[i] = wave[i].Value;
        }
        return units;
    }
    #endregion

    #region Touch input
    /// <summary>
    /// A release at least a quarter screen wide from the press is a swipe; anything else is a tap on
    /// the unit under it.
    /// </summary>
    void Update() {
        if (!isInputEnabled)
            return;

        if (Input.GetMouseButtonDown(0)) {
            isPressed = true;
            pressPosition = Input.mousePosition;
        }
        else if (isPressed && Input.GetMouseButtonUp(0)) {
            isPressed = false;
            float deltaX = Input.mousePosition.x - pressPosition.x;
            if (Mathf.Abs(deltaX) >= Screen.width * 0.25f) {
                Swipe(deltaX > 0f);
                return;
            }

            RaycastHit hit;
            int layerMask = (1 << LayerMask.NameToLayer("Character")) | (1 << LayerMask.NameToLayer("Enemy"));
            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500f, layerMask))
                Tap(hit.collider.gameObject.GetComponent<InGameCharacter>());
        }
    }

    /// <summary>
    /// A rightward swipe slides the view toward the player's side, a leftward one toward the enemy.
    /// </summary>
    void Swipe(bool right) {
        if (state == STATE.NONE || state == STATE.ACTION)
            ChangeState(right ? STATE.VIEW : STATE.VIEW_ENEMY);
        else if (state == (right ? STATE.VIEW_ENEMY : STATE.VIEW))
            ChangeState(STATE.NONE);
        else
            return;
        AzureSoundManager2D.PlaySFX("SFX_Swipe");
    }

    /// <summary>
    /// A touch on a unit in the current state: selects an ally to act, shows a unit's status, picks
    /// the target of the attack, skill or item, or swaps two allies while organizing.
    /// </summary>
    public void Tap(InGameCharacter chara) {
        if (chara == null || !chara.IsExist || chara.IsDead)
            return;

        switch (state) {
            case STATE.TARGETING:
            case STATE.TARGETING_SKILL:
                // A unit in the reserve only shows its status: it neither attacks nor casts.
                if (selectedCharacter.Range != ZenvonixConstants.RANGE_RESERVE && IsTargetValid(chara)) {
                    selectedTarget = chara;
                    if (state == STATE.TARGETING)
                        PlayerAttack(selectedCharacter.Attack(chara));
                    else
                        PlayerAttack(selectedCharacter.UseSkill(chara, skillIndex));
                }
                else if (state == STATE.TARGETING) {
                    Select(chara);
                }
                break;
            case STATE.NONE:
            case STATE.ACTION:
                Select(chara);
                break;
            case STATE.TARGETING_ITEM:
                if (IsTargetValid(chara)) {
                    selectedTarget = chara;
                    UseItemRoutine();
                }
                break;
            case STATE.VIEW:
            case STATE.VIEW_ENEMY:
                SelectedCharacter = chara;
                break;
            case STATE.ORGANIZE:
                if (chara.isEnemy)
                    break;
                if (selectedCharacter == null) {
                    SelectedCharacter = chara;
                }
                else {
                    if (chara != selectedCharacter) {
                        selectedCharacter.SwapPosition(chara.Position, true);
                        isOrganized = true;
                    }
                    SelectedCharacter = null;
                }
                break;
        }
    }

    /// <summary>
    /// An ally on the field steps forward with its actions; any other unit only shows its status.
    /// </summary>
    void Select(InGameCharacter chara) {
        // The unit already selected is announced again, so the buttons read its AP anew.
        if (chara == selectedCharacter) {
            SelectedCharacter = chara;
            return;
        }

        if (chara.isEnemy || chara.Range == ZenvonixConstants.RANGE_RESERVE) {
            ChangeState(STATE.NONE);
            SelectedCharacter = chara;
            return;
        }

        UnselectCharacter();
        ChangeState(STATE.ACTION);
        SelectedCharacter = chara;
        chara.StepForward();
    }

    /// <summary>
    /// Picks the selected unit's first (0) or second (1) skill (ButtonSkill) and waits for its
    /// target; a skill the unit cannot pay for or use now is ignored.
    /// </summary>
    public void EnterTargetingSkill(int index) {
        InGameCharacter user = selectedCharacter;
        int skillID = index == 0 ? user.Skill1 : user.Skill2;
        if (!user.CanUseSkill(skillID) || !user.IsHpEnoughToSkill(skillID))
            return;

        skillIndex = index;
        selectedSkill = ZenvonixData.SkillDictionary[skillID];
        if (SkillChanged != null)
            SkillChanged(selectedSkill, user.SkillLevel(skillID));
        ChangeState(STATE.TARGETING_SKILL);
    }

    /// <summary>
    /// Who the pending attack, skill or item may be used on. Skills follow the target mode of their
    /// first effect: the user itself, an ally, or an enemy off the reserve, which melee users can
    /// only reach in the front range.
    /// </summary>
    public bool IsTargetValid(InGameCharacter chara) {
        if (chara == null || !chara.IsExist || chara.IsDead)
            return false;

        switch (state) {
            case STATE.TARGETING:
                return selectedCharacter.GetValidAttackTarget()?.Contains(chara) == true;
            case STATE.TARGETING_ITEM:
                return !chara.isEnemy && chara.Range != ZenvonixConstants.RANGE_RESERVE;
            case STATE.TARGETING_SKILL:
                switch (selectedSkill.Effects[0][0].Target) {
                    case ZenvonixConstants.TARGET_SELF:
                        return chara == selectedCharacter;
                    case ZenvonixConstants.TARGET_ALLIES:
                    case ZenvonixConstants.TARGET_ALLY:
                        return !chara.isEnemy && chara.Range != ZenvonixConstants.RANGE_RESERVE;
                    default:
                        return chara.isEnemy && chara.Range != ZenvonixConstants.RANGE_RESERVE &&
                            (!selectedCharacter.IsMelee || chara.Range == ZenvonixConstants.RANGE_FRONT);
                }
        }
        return false;
    }
    #endregion

    #region States
    /// <summary>
    /// NONE also drops the selection and brings the camera back to the battle; VIEW and VIEW_ENEMY
    /// slide it to a side; ORGANIZE starts a new arrangement.
    /// </summary>
    public void ChangeState(STATE newState) {
        switch (newState) {
            case STATE.NONE:
                UnselectCharacter();
                if (cameraTweener.transform.position != cameraStart)
                    cameraTweener.TweenToStart();
                break;
            case STATE.VIEW:
                SetCameraAlliesView();
                break;
            case STATE.VIEW_ENEMY:
                MoveCamera(battleAnim.GetEnemyCenterPos());
                break;
            case STATE.ORGANIZE:
                UnselectCharacter();
                isOrganized = false;
                break;
        }

        state = newState;
        if (StateChanged != null)
            StateChanged(newState);
    }

    public void UnselectCharacter() {
        if (selectedCharacter == null)
            return;
        selectedCharacter.BackToBattlePosition();
        SelectedCharacter = null;
    }

    public void EnterTargetingItem(ItemData item) {
        selectedItem = item;
        ChangeState(STATE.TARGETING_ITEM);
        if (ItemChanged != null)
            ItemChanged(item);
    }

    public void CancelItem() {
        selectedItem = null;
        ChangeState(STATE.INVENTORY);
    }

    /// <summary>
    /// A new arrangement takes the rest of the turn; an unchanged one goes back to the battle.
    /// </summary>
    public void EndOrganize() {
        SelectedCharacter = null;
        if (isOrganized)
            StartCoroutine(EndPlayerTurn());
        else
            ChangeState(STATE.NONE);
    }

    public void Skip() {
        StartCoroutine(EndPlayerTurn());
    }

    /// <summary>
    /// Pauses every unit's animations and ailment effects, as when the battle is over.
    /// </summary>
    public void StopAll() {
        for (int i = 0; i < allies.Length; i++)
            if (allies[i].IsExist) allies[i].StopAllAnimation();
        for (int i = 0; i < enemies.Length; i++)
            if (enemies[i].IsExist) enemies[i].StopAllAnimation();
    }

    public void ResumeAll() {
        for (int i = 0; i < allies.Length; i++)
            if (allies[i].IsExist) allies[i].ResumeAnimation();
        for (int i = 0; i < enemies.Length; i++)
            if (enemies[i].IsExist) enemies[i].ResumeAnimation();
    }
    #endregion

    #region Camera
    public Coroutine SetCameraAlliesView() {
        return MoveCamera(battleAnim.GetPlayerCenterPos());
    }

    public Coroutine SetCameraBattleView() {
        cameraTweener.TweenToStart();
        return StartCoroutine(WaitCamera());
    }

    Coroutine MoveCamera(Vector3 center) {
        Vector3 pos = cameraStart;
        pos.x = center.x;
        cameraTweener.TweenTo(pos, CAMERA_DURATION);
        return StartCoroutine(WaitCamera());
    }

    IEnumerator WaitCamera() {
        while (cameraTweener.IsTweening)
            yield return null;
    }
    #endregion

    #region Player actions
    /// <summary>
    /// Plays the player's attack, then the turn goes on unless the battle is over.
    /// </summary>
    public Coroutine PlayerAttack(AttackResult result) {
        // No result (AP short) plays nothing.
        return result == null ? null : StartCoroutine(PlayerAction(PlayAttackResult(result)));
    }

    public Coroutine PlayerAttack(SkillResult result) {
        return StartCoroutine(PlayerAction(PlaySkillResult(result)));
    }

    IEnumerator PlayerAction(IEnumerator action) {
        ChangeState(STATE.BATTLE);
        yield return StartCoroutine(action);
        if (!CheckBattleOver())
            ChangeState(STATE.NONE);
    }

    /// <summary>
    /// Uses the chosen item on SelectedTarget. Items do not end the turn, but only a few may be used
    /// in a battle.
    /// </summary>
    public Coroutine UseItemRoutine() {
        return StartCoroutine(UseItem());
    }

    IEnumerator UseItem() {
        ChangeState(STATE.USING_ITEM);
        itemsLeft--;
        if (Communicator.Items.ContainsKey(selectedItem.ID))
            Communicator.Items[selectedItem.ID]--;
        if (ItemUsed != null)
            ItemUsed(itemsLeft);

        yield return StartCoroutine(PlayItem(selectedItem, selectedTarget));
        selectedItem = null;
        ChangeState(STATE.NONE);
    }

    IEnumerator PlayItem(ItemData item, InGameCharacter target) {
        string text = string.Empty;
        for (int i = 0; i < item.Effect.Length; i++) {
            EffectData effect = item.Effect[i];
            switch (effect.ID) {
                case ZenvonixConstants.EFFECT_HP:
                    target.RecoverHealth((int)effect.Value);
                    text += "^g6e6f5c3fHP " + effect.Value + "\n";
                    break;
                case ZenvonixConstants.EFFECT_AP:
                    target.RecoverAP((int)effect.Value, false);
                    text += "^g5cff0affAP " + effect.Value + "\n";
                    break;
                case ZenvonixConstants.EFFECT_CURE:
                    if ((int)effect.Value == 999)
                        target.CureAll();
                    else
                        target.Cure((int)effect.Value);
                    text += "Cured\n";
                    break;
            }
        }

        float duration = effects.PlayModule(item.EffectName, target.transform.position);
        battleAnim.ShowTextWithIndex(text, target, 0);
        target.UpdateHealth();
        target.UpdateAP();
        yield return new WaitForSeconds(duration);
        while (battleAnim.IsShowingText)
            yield return null;
    }
    #endregion

    #region Playback
    /// <summary>
    /// Plays an attack and then the counter damage (Vengeance) that the attacker took.
    /// </summary>
    public IEnumerator PlayAttackResult(AttackResult result) {
        battleAnim.PlayBattleAnimation(result);
        while (battleAnim.IsPlaying)
            yield return null;

        if (result.SelfDamage > 0) {
            result.Attacker.UpdateHealth();
            battleAnim.ShowTextWithIndex("^ge55fe22f" + result.SelfDamage, result.Attacker, 0);
            if (result.IsAttackerDead)
                battleAnim.PlayDead(result.Attacker);
            while (battleAnim.IsShowingText || battleAnim.IsPlayingDead)
                yield return null;
        }
    }

    IEnumerator PlaySkillResult(SkillResult result) {
        battleAnim.PlayBattleAnimation(result);
        while (battleAnim.IsPlaying || battleAnim.IsPlayingDead)
            yield return null;
        // SkillResolver paid the AP and HP costs without showing them.
        result.User.UpdateHealth();
        result.User.UpdateAP();
    }

    /// <summary>
    /// Plays one AI move: a reorganization, an attack or a skill.
    /// </summary>
    IEnumerator PlayAIResult(ZenvonixBattleAIResult result) {
        if (result.organizeResult != null)
            yield return battleAnim.Organize(result.organizeResult.chars, result.organizeResult.positions);
        else if (result.attackResult != null)
            yield return StartCoroutine(PlayAttackResult(result.attackResult));
        else if (result.skillResult != null)
            yield return StartCoroutine(PlaySkillResult(result.skillResult));
    }
    #endregion

    #region Turns
    IEnumerator EndPlayerTurn() {
        UnselectCharacter();
        ChangeState(STATE.BATTLE);
        if (cameraTweener.transform.position != cameraStart)
            yield return SetCameraBattleView();

        yield return StartCoroutine(Upkeep(allies));
        if (CheckBattleOver())
            yield break;

        yield return StartCoroutine(EnemyTurn());
    }

    /// <summary>
    /// The AI may use one item, then acts until it finds no move; a reorganization ends its turn.
    /// </summary>
    IEnumerator EnemyTurn() {
        if (Communicator.AICanUseItem && !Communicator.IsPVP) {
            KeyValuePair<InGameCharacter, ItemData> item = ai.UseItem();
            if (item.Key != null)
                yield return StartCoroutine(PlayItem(item.Value, item.Key));
        }

        ZenvonixBattleAIResult result;
        while ((result = ai.Act()) != null) {
            yield return StartCoroutine(PlayAIResult(result));
            if (CheckBattleOver())
                yield break;
            if (result.attackResult == null && result.skillResult == null)
                break;
        }

        yield return StartCoroutine(Upkeep(enemies));
        if (CheckBattleOver())
            yield break;

        yield return StartCoroutine(PlayWeather());
        if (CheckBattleOver())
            yield break;

        ChangeState(STATE.NONE);
    }

    /// <summary>
    /// The scripted enemy move of the battle tutorial: one AI action.
    /// </summary>
    public Coroutine AITutorialAttack() {
        return StartCoroutine(TutorialAttack());
    }

    IEnumerator TutorialAttack() {
        ChangeState(STATE.BATTLE);
        ZenvonixBattleAIResult result = ai.Act();
        if (result != null)
            yield return StartCoroutine(PlayAIResult(result));
        ChangeState(STATE.NONE);
    }

    /// <summary>
    /// End of a side's turn: poison strikes and ailments wear off (BattleAnimationController), then
    /// buffs tick and the living units regain AP and HP.
    /// </summary>
    IEnumerator Upkeep(InGameCharacter[] units) {
        battleAnim.PlayPoison(units);
        while (battleAnim.IsPlaying || battleAnim.IsPlayingDead)
            yield return null;

        for (int i = 0; i < units.Length; i++) {
            if (!units[i].IsExist || units[i].IsDead)
                continue;
            units[i].ProgressBuff();
            units[i].RegenAP();
            units[i].RegenHealth();
            units[i].UpdateHealth();
            units[i].UpdateAP();
        }
    }

    /// <summary>
    /// When the weather of the battle's region is active it strikes now and then: each living unit
    /// may be hit by meteors or caught by acid rain (poison), snowstorm (stun) or miasma (silence).
    /// </summary>
    IEnumerator PlayWeather() {
        int weather = Communicator.CurrentWeather;
        if (weather == ZenvonixConstants.WEATHER_NONE || weather != Communicator.CurrentRegion ||
            !AzureRNG.TryChance(ZenvonixConstants.WEATHER_OCCURENCE))
            yield break;

        WeatherResult result = new WeatherResult();
        result.currentWeather = weather;
        result.affectedUnits = new List<InGameCharacter>();
        result.killedUnits = new List<InGameCharacter>();
        List<InGameCharacter> units = new List<InGameCharacter>(allies);
        units.AddRange(enemies);
        for (int i = 0; i < units.Count; i++) {
            InGameCharacter unit = units[i];
            if (!unit.IsExist || unit.IsDead || !AzureRNG.TryChance(ZenvonixConstants.WEATHER_AILMENTS_CHANCE[weather]))
                continue;

            string text;
            switch (weather) {
                case ZenvonixConstants.WEATHER_METEOR:
                    int damage = UnityEngine.Random.Range(ZenvonixConstants.WEATHER_METEOR_DAMAGE_MIN, ZenvonixConstants.WEATHER_METEOR_DAMAGE_MAX + 1);
                    unit.ReduceHealth(damage);
                    text = "^ge55fe22f" + damage;
                    if (unit.IsDead)
                        result.killedUnits.Add(unit);
                    break;
                case ZenvonixConstants.WEATHER_ACID:
                    text = unit.ApplyPoison(3) ? "^gFeaffe6fPOISON" : "IMMUNE";
                    break;
                case ZenvonixConstants.WEATHER_BLIZZARD:
                    text = unit.ApplyStun(1) ? "^gFeaffe6fSTUN" : "IMMUNE";
                    break;
                default:
                    text = unit.ApplySilence(2) ? "^gFeaffe6fSILENCE" : "IMMUNE";
                    break;
            }
            result.affectedUnits.Add(unit);
            result.text[unit] = text;
        }

        if (result.affectedUnits.Count == 0)
            yield break;
        battleAnim.PlayWeatherAnimation(result);
        while (battleAnim.IsPlaying || battleAnim.IsPlayingDead)
            yield return null;
    }
    #endregion

    #region Battle end
    static bool IsDefeated(BattlePosition[] positions) {
        for (int i = 0; i < positions.Length; i++) {
            InGameCharacter chara = positions[i].Character;
            if (positions[i].range != BattlePosition.RANGE.RESERVE && chara.IsExist && !chara.IsDead)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Starts the end of the battle when a side is beaten; the player wins when both are.
    /// </summary>
    bool CheckBattleOver() {
        if (IsDefeated(enemyPositions))
            StartCoroutine(EndBattle(true));
        else if (IsDefeated(allyPositions))
            StartCoroutine(EndBattle(false));
        else
            return false;
        return true;
    }

    IEnumerator EndBattle(bool win) {
        ChangeState(STATE.RESULT);
        if (BattleOver != null)
            BattleOver(win);

        if (Communicator.IsDungeon) {
            if (win) {
                yield return StartCoroutine(NextWave());
            }
            else {
                StopAll();
                if (DungeonOver != null)
                    DungeonOver();
            }
            yield break;
        }

        CreateBattleResult(win, false);
        BattleMiddleTextAnimation.Play(win ? "VICTORY" : "DEFEAT");
        while (BattleMiddleTextAnimation.IsPlaying)
            yield return null;

        if (Communicator.IsPVP) {
            InGamePVPResultAnimation.Play(win);
            while (InGamePVPResultAnimation.IsPlaying)
                yield return null;
            LoadingController.LoadLevel("MainMenu");
        }
        else {
            BattleReward reward = Communicator.IsAttacking ? Data.LoadBattleRewardAttacker() : Data.LoadBattleRewardDefender();
            resultController.Show(win, reward.ResourceReward, reward.Crown);
        }
    }

    /// <summary>
    /// A cleared dungeon wave pays its reward (DungeonGameOverController), the survivors recover some
    /// health, and the next wave takes the enemy slots on a new field.
    /// </summary>
    IEnumerator NextWave() {
        dungeonGameOver.AdjustScores(true);
        for (int i = 0; i < allies.Length; i++) {
            if (!allies[i].IsExist || allies[i].IsDead)
                continue;
            allies[i].RecoverHealth(ZenvonixConstants.DUNGEON_HP_RECOVER);
            allies[i].UpdateHealth();
            allies[i].RecoverAP(ZenvonixConstants.DUNGEON_AP_RECOVER, true);
        }

        bool isBoss = DungeonController.RandomizeField();
        if (BattlefieldChanged != null)
            BattlefieldChanged(true);

        IngameHandicap[] handicaps = new IngameHandicap[enemies.Length];
        List<Character> units = TakeWave(handicaps);
        for (int i = 0; i < enemies.Length; i++) {
            enemies[i].BaseChar = units[i];
            enemies[i].ApplyHandicap(handicaps[i]);
            enemies[i].InitCharacter();
            enemies[i].TeleportToBattlePosition();
        }
        if (UnitsChanged != null)
            UnitsChanged();

        BattleMiddleTextAnimation.Play(isBoss ? "BOSS WAVE" : "WAVE " + DungeonController.Wave);
        while (BattleMiddleTextAnimation.IsPlaying)
            yield return null;
        ChangeState(STATE.NONE);
    }

    /// <summary>
    /// Stores what the world map reads back: the BattleResult (survivors by slot, fallen heroes,
    /// retreat, items left) and both sides' rewards; in PVP only the outcome, and the way back to the
    /// PVP menu.
    /// </summary>
    public void CreateBattleResult(bool win, bool retreat) {
        if (Communicator.IsPVP) {
            Data.SavePvpResult(win ? 1 : -1);
            Communicator.ShouldGoToPVP = true;
            return;
        }

        bool attacking = Communicator.IsAttacking;
        InGameCharacter[] attackers = attacking ? allies : enemies;
        InGameCharacter[] defenders = attacking ? enemies : allies;
        bool attackerWin = attacking == win;

        BattleResult result = new BattleResult(attackerWin, Survivors(attackers), Survivors(defenders),
            FallenHeroes(attackers), FallenHeroes(defenders), Communicator.FortressIndex, Communicator.FortressIndexAttacker,
            retreat && !attacking, retreat && attacking, Communicator.Items);
        Data.SaveBattleResult(result);

        Data.SaveBattleRewards(BattleRewardCalculator.CalculateRewards(attackers, defenders, attackerWin, retreat),
            BattleRewardCalculator.CalculateRewards(defenders, attackers, !attackerWin, retreat));
    }

    static List<Character> Survivors(InGameCharacter[] units) {
        List<Character> survivors = new List<Character>(units.Length);
        for (int i = 0; i < units.Length; i++)
            survivors.Add(units[i].IsExist && !units[i].IsDead ? units[i].BaseChar : null);
        return survivors;
    }

    static List<Character> FallenHeroes(InGameCharacter[] units) {
        List<Character> fallen = new List<Character>();
        for (int i = 0; i < units.Length; i++) {
            if (units[i].IsExist && units[i].IsDead && units[i].BaseChar.IsHero)
                fallen.Add(units[i].BaseChar);
        }
        return fallen;
    }
    #endregion
}
