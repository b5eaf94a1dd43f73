/*
 * Plays the visuals of battle turns as coroutines on a Unity component: public entry points start
 * private IEnumerator sequences that move units, play animations and sounds, shake the camera,
 * float text and fade out the dead. A basic attack runs Play(AttackResult): a melee attacker
 * dashes to the target and a ranged one fires a projectile, then the target staggers or evades,
 * damage text appears and Dead may run. Fields carry state between coroutines: MoveCharacter
 * records lastCharPos and lastDuration for AttackAndBack and MoveBack, while isStaggering and
 * isAttackAndBack let Play wait on side coroutines. isPlaying and playingDeadCount are exposed for
 * callers to poll. Start must run before other calls, since it caches scene lookups and scales
 * offsets.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleAnimationController : MonoBehaviour {
    
    public DamageTextAnimation damageTextAnim;
    public ObjectTweener cameraTweener;
    public AzurePositionTweener cameraAzureTweener;
    /// <summary>
    /// Shared camera target; StartMoveCamera overwrites its position before each camera tween.
    /// </summary>
    public Transform targetTransform;

    /// <summary>
    /// Set true at the start of Play, PlayHitByWeather, PlayPoisonAnimation and Play(SkillResult),
    /// and false at their ends; it is a flag, not a counter, so overlapping runs clear it when the
    /// first one ends.
    /// </summary>
    private bool isPlaying;
    /// <summary>
    /// Filled once in Start from every BattlePosition in the scene; the health bar helpers iterate
    /// it.
    /// </summary>
    private BattlePosition[] positions;
    private PopUpTextController textController;
    private InGameEffectsModule effectController;
    public Transform playerCenterPos;
    public Transform enemyCenterPos;
    public Transform centerPos;
    public GameObject Overlay;
    private Material overlayMaterial;
    /// <summary>
    /// Cached id of the overlay shader's _Color property, used by TurnBlackout on every frame.
    /// </summary>
    private int colorPropertyID;
    public SkillNameController skillNameController;
    /// <summary>
    /// Written by MoveCharacter; AttackAndBack dashes the attacker back to this point and MoveBack
    /// reuses lastDuration, so they rely on a MoveCharacter call having run first (otherwise
    /// lastDuration is still 0).
    /// </summary>
    private Vector3 lastCharPos;
    private float lastDuration;
    /// <summary>
    /// Set by AttackAndBack before its first yield, so it is already valid when Play reads it right
    /// after starting that coroutine.
    /// </summary>
    private float attackDuration;
    private bool isStaggering;
    private bool isAttackAndBack;
    public Vector3 offsetYDamage = new Vector3(0, 0, -50);
    public Vector3 offsetYCritical = new Vector3(0, 250, 0);
    /// <summary>
    /// Horizontal gaps in world units; Start scales them by screen aspect, and the sign is flipped
    /// per side where they are used.
    /// </summary>
    private Vector3 offsetMelee = new Vector3(150, 0, 0);
    private Vector3 offsetEvade = new Vector3(75, 0, 0);
    /// <summary>
    /// Written only by PlayPoisonAnimation.
    /// </summary>
    private bool isAnyoneKilledLastTurn;
    private List<InGameCharacter> highlightedUnits;
    
    /// <summary>
    /// Created lazily on the first weather hit and then reused.
    /// </summary>
    private WeatherAnimation weatherEffect;
       
    void Start() {
        isPlaying = false;
        textController = FindObjectOfType<PopUpTextController>();
        effectController = FindObjectOfType<InGameEffectsModule>();
        positions = FindObjectsOfType(typeof(BattlePosition)) as BattlePosition[];
        overlayMaterial = Overlay.renderer.material;
        colorPropertyID = Shader.PropertyToID("_Color");

        // A 16:9 screen (1920x1080) gives 1.777 / 1.775 ≈ 1.001, leaving offsets almost unchanged;
        // 4:3 (1024x768) gives about 0.751, so offsetMelee becomes about (112.7, 0, 0).
        float scaleRatio = (float)Screen.width / (float)Screen.height / 1.775f;
        offsetMelee *= scaleRatio;
        offsetEvade *= scaleRatio;

        highlightedUnits = new List<InGameCharacter>(5);
    }

    /// <summary>
    /// True while any Dead coroutine runs; Dead increments and decrements a counter, so overlapping
    /// deaths keep this true until the last one ends.
    /// </summary>
    public bool IsPlayingDead {
        get {
            return playingDeadCount > 0;
        }
    }

    public bool IsPlaying {
        get {
            return isPlaying;
        }
    }

    public bool IsAnyoneKilled {
        get {
            return isAnyoneKilledLastTurn;
        }
    }

    /// <summary>
    /// shouldShow is parallel to targets and must be at least as long.
    /// </summary>
    private void ShowOnlyHealthbars(InGameCharacter[] targets, bool[] shouldShow) {
        HideAllHealthbar();
        for (int i = 0; i < targets.Length; i++)
            targets[i].HealthBar.InstantShow(shouldShow[i]);
    }
    /// <summary>
    /// Shows the bar of target and passes false for every other existing unit, including dead ones,
    /// since only IsExist is checked.
    /// </summary>
    private void ShowOnlyHealthbar(InGameCharacter target) {
        for (int i = 0; i < positions.Length; i++) {
            if (positions[i].Character.IsExist) {
                positions[i].Character.HealthBar.InstantShow(positions[i].Character == target);
            }
        }
    }
    private void ShowUnitHealthBar(InGameCharacter unit)
    {
        if (unit != null && unit.IsExist)
        {
            unit.HealthBar.InstantShow();
        }
    }

    /// <summary>
    /// Reserve units get an instant hide, others the animated Show; dead and non-existing units are
    /// skipped.
    /// </summary>
    public void ShowAllHealthbar() {
        for (int i = 0; i < positions.Length; i++) {
            InGameCharacter character = positions[i].Character;
            if (character.IsExist && !character.IsDead) {
                if (positions[i].range == BattlePosition.RANGE.RESERVE)
                    character.HealthBar.InstantHide();
                else
                    character.HealthBar.Show();
            }
        }
    }
    public void HideAllHealthbar() {
        for (int i = 0; i < positions.Length; i++) {
            InGameCharacter character = positions[i].Character;
            if (character.IsExist && !character.IsDead) {                
                character.HealthBar.InstantHide();
            }
        }
    }

    /// <summary>
    /// The text slot is the array index; targets must be as long as texts, and the whole shouldShow
    /// array goes to each call.
    /// </summary>
    private void ShowTexts(string[] texts, InGameCharacter[] targets, bool[] shouldShow) {
        for (int i = 0; i < texts.Length; i++)
            textController.ShowText(i, texts[i], targets[i], shouldShow);
    }

    /// <summary>
    /// The slot index advances only for non-reserve units, so targets [front, reserve, front] use
    /// slots 0 and 1.
    /// </summary>
    private void ShowTexts(string text, List<InGameCharacter> targets)
    {
        int idx = 0;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].Position.range != BattlePosition.RANGE.RESERVE)
            {
                textController.ShowText(idx, text, targets[i].transform.position);
                idx++;
            }
        }
    }
    private void ShowText(string text, InGameCharacter target, int index) {
        textController.ShowText(index, text, target.transform.position);
    }


    /// <summary>
    /// The tweener receives shakeCount * dur truncated to int, so ShakeCamera(10, 0.2f, 7) passes
    /// 2; the coroutine ends when the tweener stops.
    /// </summary>
    public Coroutine ShakeCamera(int shakeCount, float dur, float range) {
        return StartCoroutine(StartShakingCamera(shakeCount, dur, range));
    }
    private IEnumerator StartShakingCamera(int shakeCount, float dur, float range) {
        cameraTweener.Shake(Vector3.right, (int)(shakeCount * dur), dur, range);
        while (cameraTweener.IsTweening) {
            yield return null;
        }
    }

    private IEnumerator StartCenterCamera() {        
        cameraAzureTweener.TweenBack();
        while (cameraAzureTweener.IsTweening) {
            yield return null;
        }
    }
    
    /// <summary>
    /// Moves the shared targetTransform onto targetPos and assigns it as the tween target, then
    /// waits for the tween to end.
    /// </summary>
    private IEnumerator StartMoveCamera(Vector3 targetPos) {
        targetTransform.position = targetPos;
        cameraAzureTweener.targetPosition = targetTransform;
        cameraAzureTweener.Tween();
        while (cameraAzureTweener.IsTweening) {
            yield return null;
        }
    }

    /// <summary>
    /// On a hit, plays a splash effect chosen by the attacker's ID and builds the damage label; a
    /// critical adds an effect and a camera shake that is not waited on. The coroutine ends when
    /// the damage text stops.
    /// </summary>
    private IEnumerator ShowText(AttackResult result) {
        string label = string.Empty;
        if (result.IsHit) {
            effectController.PlayModule(ZenvonixConstants.SPLASH_NAME[result.Attacker.BaseChar.ID], result.Location);
            label = "^ge55fe22f" + result.Damage.ToString();
            if (result.IsCritical) {
                effectController.PlayCritical(result.Location);
                ShakeCamera(10, 0.2f, 7);
            }
        }
        else {
            label = "^gffffcccfMISS";
        }
        
        damageTextAnim.transform.position = result.Location;
        damageTextAnim.Show(label);
        while (damageTextAnim.IsPlaying) {
            yield return null;
        }
    }

    /// <summary>
    /// Uses the melee offset, so the attacker stops short of targetPos.
    /// </summary>
    private IEnumerator MoveCharacter(InGameCharacter attacker, Vector3 targetPos) {
        return MoveCharacter(attacker, targetPos, true);
    }

    public void PlayAttackSound(InGameCharacter attacker)
    {
        // Each sound helper plays only when the unit's ID has an entry in its table; other IDs
        // stay silent.
        int id = attacker.BaseChar.ID;
        if (ZenvonixSounds.UnitAttackSFX.ContainsKey(id))
        {
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[id]);
        }
    }

    public void PlayHitSound(InGameCharacter attacker)
    {
        int id = attacker.BaseChar.ID;
        if (ZenvonixSounds.AttackHitSFX.ContainsKey(id))
        {
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.AttackHitSFX[id]);
        }
    }

    public void PlayGetHitSound(InGameCharacter defender)
    {
        int id = defender.BaseChar.ID;
        if (ZenvonixSounds.GetHitSFX.ContainsKey(id))
        {
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.GetHitSFX[id]);
        }
    }

    /// <summary>
    /// Splits the attack animation 30/70 with the sound at the 30% mark; with a 1 s animation the
    /// sound plays at 0.3 s and the dash back starts at 1.0 s. The sprite is flipped for the dash
    /// back and again on arrival.
    /// </summary>
    private IEnumerator AttackAndBack(InGameCharacter attacker) {
        isAttackAndBack = true;
        attacker.PlayAnimation("attack");
        attackDuration = attacker.GetAnimationDuration();
        yield return new WaitForSeconds(attackDuration * 0.3f);
        PlayAttackSound(attacker);
        yield return new WaitForSeconds(attackDuration * 0.7f);
        attacker.FlipSprite();
        attacker.PlayAnimation("dash");
        attacker.MoveTo(lastCharPos, lastDuration);

        effectController.PlayDust(attacker, true);
        while (attacker.IsMoving) {
            yield return null;
        }

        attacker.FlipSprite();
        attacker.PlayAnimation("idle");
        
        // After the dash to lastCharPos, the unit still goes back to its battle position; the
        // second wait covers that move before isAttackAndBack clears.
        attacker.BackToBattlePosition();
        
        while (attacker.IsMoving) {
            yield return null;
        }
        isAttackAndBack = false;
    }

    /// <summary>
    /// Aims the projectile particles along the attacker-to-target direction, then tweens it there
    /// over 0.3 s after half the attack animation.
    /// </summary>
    private IEnumerator Shoot(InGameCharacter attacker, Vector3 targetPos, bool hit) {
        attacker.Projectile.SetActive(true);
        ParticleSystem projectile = attacker.Projectile.particleSystem;
        ObjectTweener projectileMover = attacker.Projectile.GetComponent<ObjectTweener>();

        Vector3 delta = (targetPos - attacker.transform.position);
        delta.Normalize();
        // Angle is measured from the attacker's facing, made negative for upward shots and then
        // mapped per side; a player shot straight right gives 225, and one 45° upward gives -45
        // then 180, while an enemy shot straight left gives 45.
        float angle = Vector3.Angle(attacker.isEnemy ? Vector3.left : Vector3.right, delta);
        angle = delta.y > 0 ? -angle : angle;
        angle = attacker.isEnemy ? (45 - angle) : (225 + angle);

        projectile.startRotation = Mathf.Deg2Rad * angle;

        attacker.PlayAnimation("attack");
        yield return new WaitForSeconds(attacker.GetAnimationDuration() / 2);
        PlayAttackSound(attacker);
        projectile.Play(true);
        projectile.transform.position = attacker.transform.position;
        Vector3 target = targetPos + new Vector3(0, 0, -0.5f);
        projectileMover.TweenTo(target, 0.3f);
        while (projectileMover.IsTweening)
            yield return null;

        // One frame passes between stopping the particles and deactivating the projectile.
        projectile.Stop(true);
        yield return null;
        attacker.Projectile.SetActive(false);        
    }

    /// <summary>
    /// Returns halfway through the attack animation and does not restore idle.
    /// </summary>
    private IEnumerator AttackEmpty(InGameCharacter attacker) {
        attacker.PlayAnimation("attack");
        yield return new WaitForSeconds(attacker.GetAnimationDuration() / 2);
    }

    private IEnumerator Evade(InGameCharacter character) {
        // Enemies step by +offsetEvade and player units by its negation; the coroutine ends as
        // soon as the move back starts, without waiting for it.
        Vector3 offset = offsetEvade;
        if (!character.isEnemy)
            offset = -offset;
        Transform characterTransform = character.transform;
        Vector3 targetPos = characterTransform.position + offset;
        Vector3 initialPos = characterTransform.position;
        character.MoveTo(targetPos, 0.1f);
        AzureSoundManager2D.PlaySFX("SFX_Miss");

        while (character.IsMoving)
            yield return null;

        yield return new WaitForSeconds(0.2f);
        character.MoveTo(initialPos, 0.1f);
    }

    /// <summary>
    /// Fixed 0.5 s shake with no return to idle; Play sets the follow-up animation itself after
    /// isStaggering clears.
    /// </summary>
    private IEnumerator Stagger(InGameCharacter target) {
        isStaggering = true;
        target.StopAnimation();
        target.PlayAnimation("stagger");
        yield return target.StartCoroutine(target.Shake(0.5f));
        isStaggering = false;
    }

    /// <summary>
    /// Like Stagger but with a chosen duration and a return to idle; both share isStaggering, so
    /// whichever ends first clears it.
    /// </summary>
    private IEnumerator StaggerAndIdle(InGameCharacter character, float duration) {
        isStaggering = true;
        character.StopAnimation();
        character.PlayAnimation("stagger");
        yield return character.StartCoroutine(character.Shake(duration));
        character.PlayIdleAnimation();
        isStaggering = false;
    }

    private IEnumerator WaitAnimationAndIdle(InGameCharacter character) {
        while (character.IsAnimating("attack")) {
            yield return null;
        }
        character.PlayIdleAnimation();
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Raised by Dead for non-reserve units once their fade finishes.
    /// </summary>
    public static event Action<InGameCharacter> CharacterDied;

    public Coroutine Organize(InGameCharacter[] chars, BattlePosition[] newPositions) {
        return StartCoroutine(StartOrganize(chars, newPositions));
    }

    /// <summary>
    /// Runs in three phases: living units in slots 3 down to 0 dash one at a time to
    /// newPositions[4] (even index) or [5] (odd), so 3→5, 2→4, 1→5, 0→4; they are then flipped back
    /// and deactivated; after 0.3 s, units at new positions 0-3 dash to their own Position and the
    /// unit at 4 teleports. chars needs at least 4 entries and newPositions at least 6.
    /// </summary>
    private IEnumerator StartOrganize(InGameCharacter[] chars, BattlePosition[] newPositions) {
        ShowSkillName("Reorganize");
        HideAllHealthbar();
        Coroutine fallback = null;
        for (int i = 3; i >= 0; i--) {
            InGameCharacter chara = chars[i];
            if (chara != null && chara.IsExist && !chara.IsDead) {
                chara.FlipSprite();
                AzureSoundManager2D.PlaySFX("Dash");
                // useOffset false makes the unit land exactly on the given point.
                fallback = MoveUnitTo(chara, newPositions[(i % 2 == 0) ? 4 : 5].transform.position, false);
                yield return fallback;
            }
        }

        for (int i = 0; i < 4; i++) {
            InGameCharacter chara = chars[i];
            if (chara != null && chara.IsExist && !chara.IsDead) {
                chara.FlipSprite();
                chara.PlayIdleAnimation();
                chara.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < 4; i++) {
            InGameCharacter chara = newPositions[i].Character;
            // Reactivates each new occupant before it is checked and moved.
            chara.gameObject.SetActive(true);
            if (chara != null && chara.IsExist && !chara.IsDead) {
                fallback = MoveUnitTo(chara, chara.Position.transform.position, false);
                AzureSoundManager2D.PlaySFX("Dash");
                yield return fallback;
                chara.PlayIdleAnimation();
            }
        }
        for (int i = 4; i < 5; i++) {
            InGameCharacter chara = newPositions[i].Character;
            if (chara != null && chara.IsExist && !chara.IsDead) {                
                chara.TeleportToBattlePosition();
            }
        }

        Coroutine frame = HideSkillName();
        yield return frame;
    }

    /// <summary>
    /// Each step waits only where later steps depend on it; several coroutines run alongside and
    /// are joined through the isStaggering and isAttackAndBack flags.
    /// </summary>
    private IEnumerator Play(AttackResult result) {
        isPlaying = true;
        InGameCharacter attacker = result.Attacker;
        InGameCharacter target = result.Target;
        ShowOnlyHealthbar(target);
        // Type 0 is treated as melee; every other value takes the projectile path.
        bool isMelee = attacker.Type == 0;

        if (isMelee) {
            // Attacker moves toward target
            AzureSoundManager2D.PlaySFX("Dash");
            // Target position plus Vector3.back, minus the melee offset in MoveCharacter; a player
            // attacker aiming at (500, 0, 0) on 16:9 stops near (350, 0, -1).
            yield return StartCoroutine(MoveCharacter(attacker, target.transform.position + Vector3.back));
        }

        if (isMelee) {
            // Not yielded, so the hit lands halfway through the attack animation while the return
            // dash runs on its own.
            StartCoroutine(AttackAndBack(attacker));
        }
        else {
            yield return StartCoroutine(Shoot(attacker, target.transform.position, result.IsHit));
        }
        
        if (isMelee) {
            yield return new WaitForSeconds(attackDuration / 2);
        }
        else {
            StartCoroutine(WaitAnimationAndIdle(attacker));
        }
        if (result.IsHit) {
            PlayHitSound(attacker);
            PlayGetHitSound(target);
            bool adrenaline = attacker.HasBuff("Forbidden Adrenaline") ||
                attacker.HasBuff("Killer Instinct");
            // Buffed attackers shake with range 10 instead of 5; count and duration are the same
            // either way.
            ShakeCamera(adrenaline ? 10 : 10, adrenaline ? 0.2f : 0.2f, 
                adrenaline ? 10 : 5);
        }
        // Started without waiting; only Stagger sets isStaggering, so a miss skips the wait below.
        StartCoroutine(result.IsHit ? Stagger(target) : Evade(target));

        if (result.IsHit) {
            target.UpdateHealth();
        }
        StartCoroutine(ShowText(result));
        
        // A killed target waits for the full fade; a surviving one waits for the stagger, then
        // shows stun or idle.
        if (result.IsTargetDead) {
            yield return StartCoroutine(Dead(target));
        }
        else {
            while (isStaggering)
                yield return null;

            target.PlayAnimation(target.IsStunned ? "stun" : "idle");
        }
        // Melee waits for AttackAndBack to finish the return; ranged attackers walk back with a
        // fixed 0.25 s allowance.
        if (isMelee) {
            while (isAttackAndBack)
                yield return null;
        }
        else {
            attacker.BackToBattlePosition();
            yield return new WaitForSeconds(0.25f);
        }
        yield return new WaitForSeconds(0.5f);
        isPlaying = false;
    }

    /// <summary>
    /// Loads the effect prefab once, by the current weather's entry in the constant table, and
    /// reuses it afterwards; the loop polls every 0.1 s, then restores all health bars.
    /// </summary>
    private IEnumerator PlayHitByWeather(WeatherResult weather) {
        isPlaying = true;
        
        if (weatherEffect == null) {
            weatherEffect = (Instantiate(Resources.Load("Prefabs/WeatherEffects/" + 
                ZenvonixConstants.WEATHER_EFFECT[Communicator.CurrentWeather])) as GameObject).
                GetComponent<WeatherAnimation>();
        }
        weatherEffect.gameObject.SetActive(true);
        weatherEffect.Play(weather);
        
        while (weatherEffect.IsPlaying) {
            yield return new WaitForSeconds(0.1f);
        }
        weatherEffect.gameObject.SetActive(false);
        ShowAllHealthbar();
        isPlaying = false;
    }

    public void PlayWeatherAnimation(WeatherResult weather) {
        StartCoroutine(PlayHitByWeather(weather));
    }
    
    private IEnumerator PlayDamaged(InGameCharacter unit, string damage, int index, float delay) {
        return PlayDamaged(unit, damage, 0.5f, index, delay, false);
    }

    /// <summary>
    /// Waits delay, staggers the unit in the background, refreshes its bar and shows damage in text
    /// slot index; a kill starts Dead without waiting, so the coroutine ends right after.
    /// </summary>
    public IEnumerator PlayDamaged(InGameCharacter unit, string damage, float staggerDur, int index, float delay, bool showAilments) {
        yield return new WaitForSeconds(delay);
        StartCoroutine(StaggerAndIdle(unit, staggerDur));
        ShowUnitHealthBar(unit);
        unit.UpdateHealth();
        if (showAilments) {
            unit.ShowAilments();
        }
        ShowText(damage, unit, index);
        if (unit.IsDead) {
            StartCoroutine(Dead(unit));
        }
    }
    
    /// <summary>
    /// The first pass checks whether any living unit is poisoned, reserve included, and then hides
    /// bars once. The second pass deals 15 to 30 damage (Random.Range with an exclusive int
    /// maximum) to each living poisoned unit. Effects, sound and text play only outside reserve,
    /// and ProgressAilments runs on every unit.
    /// </summary>
    private IEnumerator PlayPoisonAnimation(InGameCharacter[] units) {
        isPlaying = true;
        isAnyoneKilledLastTurn = false;

        bool frontlinePoisoned = false;
        float waitDuration = 0;
        for (int i = 0; i < units.Length; i++) {
            if (!units[i].IsDead && units[i].IsPoisoned) {
                frontlinePoisoned = true;
                HideAllHealthbar();
                break;
            }
        }

        for (int i = 0; i < units.Length; i++) {
            InGameCharacter unit = units[i];
            if (!unit.IsDead && unit.IsPoisoned) {
                int pDamage = UnityEngine.Random.Range(15, 31);
                unit.ReduceHealth(pDamage);
                if (unit.Position.range != BattlePosition.RANGE.RESERVE) {
                    unit.HealthBar.InstantShow();
                    waitDuration = unit.ShowPoisonEffect();
                    AzureSoundManager2D.PlaySFX("SFX_Poison");
                    // The text slot is the unit's array index, so unpoisoned units leave gaps in
                    // slot use.
                    textController.ShowText(i, "^ge55fe22f" + pDamage.ToString(), unit.transform.position);

                    if (unit.IsDead) {
                        unit.HealthBar.InstantShow();
                        StartCoroutine(Stagger(unit));
                        StartCoroutine(Dead(unit));
                        isAnyoneKilledLastTurn = true;
                    }
                    else {
                        StartCoroutine(StaggerAndIdle(unit, 0.5f));
                    }
                }
                else if (unit.IsDead) {
                    unit.HealthBar.InstantHide();
                    isAnyoneKilledLastTurn = true;
                }
                unit.UpdateHealth();
            }
            unit.ProgressAilments();
        }
        if (frontlinePoisoned) {
            // Waits 1 s after any death, otherwise the effect length returned for the last
            // frontline poisoned unit.
            yield return new WaitForSeconds(isAnyoneKilledLastTurn ? 1 : waitDuration);
            yield return null;
        }
        isPlaying = false;
    }

    public void PlayBattleAnimation(AttackResult result) {
        StartCoroutine(Play(result));
    }

    public void PlayBattleAnimation(SkillResult skill) {
        StartCoroutine(Play(skill));
    }

    public void PlayPoison(InGameCharacter[] units) {
        StartCoroutine(PlayPoisonAnimation(units));
    }

    public Coroutine SetBlackout(bool on, float duration = 0.25f)
    {
        return StartCoroutine(TurnBlackout(on, duration));
    }

    private IEnumerator TurnBlackout(bool on) {
        return TurnBlackout(on, 0.25f);
    }

    /// <summary>
    /// Fades the overlay from transparent to HIGHLIGHT_DARK when on, or back when off. t is clamped
    /// so the last frame reaches endCol exactly; with duration 0.25 a frame at t = 0.1 sets 40%. A
    /// duration of zero or less skips the loop and leaves startCol. Only turning off deactivates
    /// the overlay.
    /// </summary>
    private IEnumerator TurnBlackout(bool on, float duration) {
         
        Overlay.SetActive(true);
        
        Color endCol = on ? ZenvonixConstants.HIGHLIGHT_DARK : new Color(0, 0, 0, 0);
        Color startCol = on ? new Color(0, 0, 0, 0) : ZenvonixConstants.HIGHLIGHT_DARK;
        overlayMaterial.SetColor(colorPropertyID, startCol);
        float t = 0;        
        while (t < duration) {
            t += Time.deltaTime;
            if (t > duration) {
                t = duration;
            }
            Color newColor = Color.Lerp(startCol, endCol, t / duration);
            overlayMaterial.SetColor(colorPropertyID, newColor);
            yield return null;
        }
        if (!on)
            Overlay.SetActive(false);
    }

    public Coroutine PlayChargeAnimation(InGameCharacter character) {
        return StartCoroutine(Charge(character));
    }

    /// <summary>
    /// Waits for the length PlayModule returns for the charge effect.
    /// </summary>
    private IEnumerator Charge(InGameCharacter character) {
        character.PlayAnimation("charge");
        float duration = effectController.PlayModule("Charge", character.transform.position);
        yield return new WaitForSeconds(duration);
    }

    /// <summary>
    /// Pulls the unit to z = -10 and records it once; UnHighlightUnits restores the whole position
    /// from the unit's battle Position, not just z.
    /// </summary>
    public void HighlightUnit(InGameCharacter unit) {
        if (!highlightedUnits.Contains(unit))
            highlightedUnits.Add(unit);
        Vector3 targetPos = unit.transform.position;
        targetPos.z = -10;
        unit.transform.position = targetPos;
    }

    public void HighlightUnits(InGameCharacter[] targets) {
        for (int i = 0; i < targets.Length; i++)
            HighlightUnit(targets[i]);
    }

    public void UnHighlightUnits() {
        for (int i = 0; i < highlightedUnits.Count; i++) {
            highlightedUnits[i].transform.position = highlightedUnits[i].Position.transform.position;
        }
        highlightedUnits.Clear();
    }

    public void ShowTargetsHealthbar(InGameCharacter[] targets) {
        HideAllHealthbar();
        for (int i = 0; i < targets.Length; i++) {
            targets[i].HealthBar.InstantShow(true);
        }
    }
    
    /// <summary>
    /// Passes true as the last argument, unlike ShowTextWithIndex's three-argument form.
    /// </summary>
    public void ShowTexts(string[] texts, InGameCharacter[] targets) {
        for (int i = 0; i < texts.Length; i++)
            textController.ShowText(i, texts[i], targets[i], true);
    }

    public bool IsShowingText {
        get {
            return textController.IsPlaying;
        }
    }

    public Coroutine PlayUnitAnimation(InGameCharacter chara, string animName) {
        return StartCoroutine(PlayAnimation(chara, animName));
    }

    /// <summary>
    /// The coroutine ends on the first frame IsAnimating reports false for that name.
    /// </summary>
    private IEnumerator PlayAnimation(InGameCharacter character, string animName) {
        character.PlayAnimation(animName);
        while (character.IsAnimating(animName))
            yield return null;
    }

    public Coroutine PlayEvade(InGameCharacter character) {
        return StartCoroutine(Evade(character));
    }

    public Coroutine PlayStagger(InGameCharacter unit, float duration = 0.7f) {
        return StartCoroutine(Stagger(unit, duration));
    }

    /// <summary>
    /// Leaves the stagger animation playing; callers choose what follows.
    /// </summary>
    private IEnumerator Stagger(InGameCharacter character, float duration) {
        isStaggering = true;
        character.StopAnimation();
        character.PlayAnimation("stagger");
        yield return character.StartCoroutine(character.Shake(duration));
        isStaggering = false;
    }


    private int playingDeadCount;
    public Coroutine PlayDead(InGameCharacter unit) {
        return StartCoroutine(Dead(unit));
    }

    /// <summary>
    /// Strips buffs and ailments first. Reserve units (Range 2) skip the fade and the event and
    /// become COLOR_TRANSPARENT at once. Others fade alpha from 1 to 0 over 1 s (0.75 after 0.25 s)
    /// before CharacterDied is raised.
    /// </summary>
    private IEnumerator Dead(InGameCharacter target) {
        playingDeadCount++;

        target.PlayAnimation("stagger");

        float elapsedTime = 0;

        float duration = 1;
        bool isReserve = target.Range == 2;
        Color color = isReserve ? ZenvonixConstants.COLOR_TRANSPARENT : Color.white;

        target.RemoveBuffAndAilments();

        target.PlayAnimation("stagger");
        if (!isReserve) {
            while (elapsedTime < duration) {
                elapsedTime += Time.deltaTime;
                if (elapsedTime > duration)
                    elapsedTime = duration;
                color.a = 1 - (elapsedTime / duration);
                target.Sprite.color = color;

                yield return null;
            }

            if (CharacterDied != null)
                CharacterDied(target);
        }
        target.Sprite.color = color;

        playingDeadCount--;
    }

    /// <summary>
    /// Passes moveback false, so the unit stops at its Position without the extra
    /// BackToBattlePosition step.
    /// </summary>
    public Coroutine PlayMoveBack(InGameCharacter unit, bool highlighted = true) {
        return StartCoroutine(MoveBack(unit, false, highlighted));
    }

    private IEnumerator MoveBack(InGameCharacter character) {
        return MoveBack(character, true, false);
    }

    /// <summary>
    /// Dashes back over lastDuration from the last MoveCharacter; highlighted keeps the unit pulled
    /// forward by the same -10 z shift HighlightUnit uses.
    /// </summary>
    private IEnumerator MoveBack(InGameCharacter character, bool moveback, bool highlighted) {
        character.FlipSprite();
        character.PlayAnimation("dash");
        effectController.PlayDust(character, true);
        Vector3 targetPos = character.Position.transform.position;
        if (highlighted)
            targetPos.z -= 10;
        character.MoveTo(targetPos, lastDuration);
        while (character.IsMoving) {
            yield return null;
        }

        character.FlipSprite();
        character.PlayAnimation("idle");
        if (moveback)
            character.BackToBattlePosition();
    }

    public Coroutine MoveUnitTo(InGameCharacter unit, Vector3 pos, bool useOffset = true) {
        return StartCoroutine(MoveCharacter(unit, pos, useOffset));
    }

    public Coroutine MoveUnitToCenter(InGameCharacter unit) {
        return StartCoroutine(MoveCharacter(unit, centerPos.position, false));
    }

    /// <summary>
    /// Player units stop offsetMelee short of targetPos and enemies the negated amount on the other
    /// side. Records a 0.25 s duration and the return point: an enemy's current position, a player
    /// unit's battle Position.
    /// </summary>
    private IEnumerator MoveCharacter(InGameCharacter attacker, Vector3 targetPos, bool useOffset) {
        if (useOffset) {
            Vector3 offset = offsetMelee;
            if (attacker.isEnemy)
                offset = -offset;
            targetPos -= offset;
        }

        lastDuration = 0.25f;
        lastCharPos = attacker.isEnemy ? attacker.transform.position : attacker.Position.transform.position;

        attacker.StopAnimation();
        attacker.PlayAnimation("dash");
        effectController.PlayDust(attacker, false);

        attacker.MoveTo(targetPos, lastDuration);
        while (attacker.IsMoving) {
            yield return null;
        }
    }

    /// <summary>
    /// The name is capitalized before display; the returned coroutine comes from the controller.
    /// </summary>
    public Coroutine ShowSkillName(string skillName) {
        return skillNameController.Show(HolyEmpireHelper.Capitalize(skillName));
    }

    public Coroutine HideSkillName() {
        return skillNameController.HideSkillName();
    }

    public void ShowTextWithIndex(string text, InGameCharacter target, int index) {
        textController.ShowText(index, text, target, false);
    }

    public void ShowTextWithIndex(string text, InGameCharacter target, int index, bool onSpot) {
        textController.ShowText(index, text, target, onSpot);
    }

    public Vector3 GetPlayerCenterPos() {
        return playerCenterPos.transform.position;
    }

    public Vector3 GetEnemyCenterPos() {
        return enemyCenterPos.transform.position;
    }

    /// <summary>
    /// Holds isPlaying for as long as whatever PlaySkillModule yields takes.
    /// </summary>
    private IEnumerator Play(SkillResult skill) {
        isPlaying = true;
        yield return effectController.PlaySkillModule(skill);
        isPlaying = false;
    }
}
