/*
 * Drives one battle combatant in a Unity scene: it copies stats from a Character record, scales
 * them by an optional handicap, and adds rank and buff bonuses on read through the Max and Total
 * properties. Health and AP change through Reduce, Recover and Regen calls that save the old value
 * in lastHealth or lastAP, while the change events fire only from UpdateHealth and UpdateAP. Stun,
 * poison and silence are turn counters advanced by ProgressAilments, and coroutines poll their
 * flags to start and end the matching visuals. Attack resolves hit, shield, fortress reduction,
 * critical and counter damage against another instance, and target searches use the BattlePosition
 * Range of both sides. BaseChar, ApplyHandicap and equipmentID must be set before initialization,
 * and SetAlliesAndEnemies and Position before any targeting or movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raised with a fraction of MaxHealth and the health value to show; UpdateHealth(int) passes a
/// shown value that can differ from the real health.
/// </summary>
public delegate void HealthChanged(float percentage, int hp);
/// <summary>
/// Raised by UpdateAP with ap divided by MaxAP and the current ap.
/// </summary>
public delegate void APChanged(float percentage, int ap);

public class InGameCharacter : MonoBehaviour
{
    public int id;
    public int level = 1;
    
    // is this character enemy?
    public bool isEnemy;

    /// <summary>
    /// When true, Start builds the Character from id and level instead of using the assigned
    /// BaseChar.
    /// </summary>
    public bool isDebugMode = true;

    /// <summary>
    /// Static, so it is computed once by the first Start and every character steps forward by the
    /// same offset.
    /// </summary>
    public static Vector3 stepOffset;
    
    /// <summary>
    /// Set by WaitUntilLoaded and cleared by the SetDefaultShader callback once the animation load
    /// finishes.
    /// </summary>
    private bool isLoading = false;

    /// <summary>
    /// Base values after the handicap; the Max, Total and Regen properties add buff and rank
    /// bonuses on top when read.
    /// </summary>
    private int maxHealth;
    private int health;
    private int baseHealthRegen;
    private int maxAP;
    private int ap;
    private int baseAPRegen;
    private int damage;
    private float acc;
    private float eva;
    private float cr;
    private float cd;
    // 0 = Melee, 1 = Range
    private int type;
    private int skill1;
    private int skill2;
    private int skill1Level;
    private int skill2Level;
    private string portraitName;
    private string projectileName;
    private Character baseChar;

    /// <summary>
    /// Set through ApplyHandicap and read only inside InitCharacter, so it must be applied before
    /// initialization to take effect.
    /// </summary>
    private IngameHandicap handicap = null;

    /// <summary>
    /// False after initialization with a null Character, which also hides the renderer and
    /// collider.
    /// </summary>
    private bool isExist = false;

    private Vector3 auraOffset = new Vector3(0f, -12f, 20);

    public Shader defaultShader;
    public Shader whiteShader;
    /// <summary>
    /// Shader property id cached in Start so StartBlinkWhite can set the value each frame without a
    /// string lookup.
    /// </summary>
    private int whiteness;
    private bool isBlinkWhite = false;

    private tk2dSprite sprite;
    private tk2dSpriteAnimator spriteAnimator;
    private GameObject projectile;

    /// <summary>
    /// Sum of every buff in the buffs list, rebuilt from zero by UpdateBuffBonus whenever the list
    /// changes.
    /// </summary>
    StatBonus currentBonus = new StatBonus();
    /// <summary>
    /// Chosen in InitCharacter; added to MaxHealth, TotalDamage, TotalAccuracy and TotalEvasion but
    /// not to MaxAP or TotalCR.
    /// </summary>
    RankBonus bonus;
    List<Buff> buffs = new List<Buff>(4);

    ObjectTweener tweener;
    BattlePosition position;

    /// <summary>
    /// Array references shared with the caller, so element changes the caller makes are seen here.
    /// </summary>
    InGameCharacter[] allies;
    InGameCharacter[] enemies;

    /// <summary>
    /// Guards StepForward and BackToBattlePosition so each tween starts only once per step.
    /// </summary>
    bool isSteppingForward = false;

    public event HealthChanged OnHealthChanged;
    public event APChanged OnAPChanged;

    /// <summary>
    /// lastHealth divided by the current MaxHealth, e.g. 40 of 200 gives 0.2; lastHealth holds the
    /// value before the latest change.
    /// </summary>
    public float LastPercentage
    {
        get
        {
            return (float)lastHealth / (float)MaxHealth;
        }
    }

    /// <summary>
    /// Same as LastPercentage but for AP; UpdateAP resets lastAP to ap after raising its event.
    /// </summary>
    public float LastAPPercentage
    {
        get
        {
            return (float)lastAP / (float)MaxAP;
        }
    }

    Color lastPoisonColor;

    // Information UI
    static GameObject healthBarPrefab;
    public HealthBarController healthbar;

    int lastHealth;
    int lastAP;

    GameObject aura;

    /// <summary>
    /// Without equipment (id below 1) no aura is made; rarities 5, 6 and 7 each pick one prefab,
    /// and any other rarity leaves aura null, which the check below tolerates.
    /// </summary>
    void InitAura()
    {
        if (equipmentID < 1)
            return;

        int rarity = ZenvonixData.EquipmentDictionary[equipmentID].Rarity;

        switch(rarity)
        {
        case 5:
            aura = Instantiate(Resources.Load<GameObject>("Auras/AuraLegend")) as GameObject;
            break;
        case 6:
            aura = Instantiate(Resources.Load<GameObject>("Auras/AuraGodlike")) as GameObject;
            break;
        case 7:
            aura = Instantiate(Resources.Load<GameObject>("Auras/AuraStar")) as GameObject;
            break;
        }
        
        if(aura)
        {
            aura.transform.parent = transform;
            aura.transform.localPosition = auraOffset;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Cached before InitCharacter so the id is ready before any blink can run.
        whiteness = Shader.PropertyToID("_Whiteness");

        // In debug mode a Character is built from the inspector id and level; otherwise the
        // BaseChar assigned before Start is used, and a null one hides this character.
        if (isDebugMode)
        {
            InitCharacter(new Character(id, level));
        } else
        {
            InitCharacter(baseChar);
        }
        // Only the first Start fills the static offset; the base x of 30 is scaled by the aspect
        // ratio over 1.775, e.g. 1920 by 1080 gives about 30.03.
        if(stepOffset == Vector3.zero)
        {
            stepOffset = new Vector3(30f, 0f, 0f);
            stepOffset *= (float)Screen.width / (float)Screen.height / 1.775f;
        }
    }

    /// <summary>
    /// Re-runs initialization from the stored baseChar, e.g. after BaseChar has been set from
    /// outside.
    /// </summary>
    public void InitCharacter()
    {
        InitCharacter(baseChar);
    }

    void InitCharacter(Character baseChar)
    {
        // A null Character takes the else branch, which leaves the character invisible, without a
        // collider and with 0 health, so IsDead is true.
        if (baseChar != null)
        {
            sprite = GetComponent<tk2dSprite>();
            spriteAnimator = GetComponent<tk2dSpriteAnimator>();

            // In PVP the enemy side uses the rival's rank bonus; outside PVP enemies get
            // default(RankBonus), and the player's side uses the current player rank bonus in both
            // modes.
            if (Communicator.IsPVP)
            {
                bonus = isEnemy ? new RankBonus(Communicator.RivalBonus) : PlayerController.GetCurrentRankBonus();
            }
            else
            {
                bonus = isEnemy ? default(RankBonus) : PlayerController.GetCurrentRankBonus();
            }
            

            this.maxHealth = (int)baseChar.MaxHealth;
            // Reads MaxHealth, so the rank bonus already in bonus is included; buff bonuses are
            // still zero here unless buffs were applied earlier.
            this.health = MaxHealth;

            this.baseHealthRegen = 0;
            this.maxAP = baseChar.MaxAP;
            this.ap = MaxAP;

            this.baseAPRegen = baseChar.APRegen;

            this.damage = (int)baseChar.Damage;
            this.acc = baseChar.Accuracy;
            this.eva = baseChar.Evasion;
            this.cr = baseChar.CriticalRate;
            this.cd = baseChar.CriticalDamage;

            // Each stat is multiplied by its handicap factor; health, AP and damage are truncated
            // and floored at 1, e.g. maxHealth 500 with Health 0.5 gives 250, and a factor of
            // 0.001 gives 0, raised to 1. The float stats get no floor.
            if(handicap != null)
            {
                maxHealth = (int)(maxHealth * handicap.Health);
                if (maxHealth < 1)
                    maxHealth = 1;
                health = MaxHealth;

                maxAP = (int)(maxAP * handicap.AP);
                if (maxAP < 1)
                    maxAP = 1;
                ap = MaxAP;

                damage = (int)(damage * handicap.Damage);
                if (damage < 1)
                    damage = 1;
                acc = acc * handicap.Acc;
                eva = eva * handicap.Eva;
                cr = cr * handicap.CR;
                cd = cd * handicap.CD;
            }

            this.type = baseChar.Type;
            this.skill1 = baseChar.Skill1;
            this.skill2 = baseChar.Skill2;
            this.skill1Level = baseChar.Skill1Level;
            this.skill2Level = baseChar.Skill2Level;
            this.portraitName = baseChar.PortraitName;
            this.projectileName = baseChar.ProjectileName;
            this.baseChar = baseChar;
            this.isExist = true;

            System.Action onCompleteCallback = new System.Action(SetDefaultShader);
            // StartCoroutine runs WaitUntilLoaded up to its first yield, so isLoading is already
            // true when LoadAnimation starts; if the load were started first and called back at
            // once, the later true would never be cleared and the wait would not end.
            LoadingController.WaitFor(StartCoroutine(WaitUntilLoaded()));
            ZenvonixData.LoadAnimation(portraitName, spriteAnimator, onCompleteCallback);

            spriteAnimator.Play("idle");

            AdjustSprite();

            // Applies the equipment buff and immunities for the inspector equipmentID, then
            // refills health and AP to the new maxima and raises both change events.
            SetEquipment(equipmentID);

            // Set after SetEquipment so the last values match the final maxima including the
            // equipment buff.
            lastHealth = MaxHealth;
            lastAP = MaxAP;

            tweener = gameObject.AddComponent<ObjectTweener>();
            InitAilmentsEffect();

            // The prefab is static and loaded once for all characters; a health bar already
            // assigned in the inspector is kept instead of creating another.
            if (!healthBarPrefab)
            {
                healthBarPrefab = Resources.Load("Prefabs/HealthBarFrame") as GameObject;
                Resources.UnloadUnusedAssets();
            }
            if(healthbar == null)
            {
                GameObject hbar = Instantiate(healthBarPrefab) as GameObject;
                hbar.transform.parent = transform;
                hbar.transform.localPosition = ZenvonixConstants.OFFSET_HEALTHBAR;
                hbar.transform.localScale = Vector3.one;
                healthbar = hbar.GetComponent<HealthBarController>();
                healthbar.AssignCharacter(this);
            }

            // Ranged characters share one projectile object per projectile name: an object already
            // in the scene with that name is reused, otherwise one is loaded, given that name so
            // later lookups find it, parked at y -640 and its particles stopped.
            if (type == 1)
            {
                GameObject existingObj = GameObject.Find(projectileName);
                if (existingObj == null)
                {
                    Object proj = Resources.Load("Projectiles/" + projectileName);
                    GameObject p = Instantiate(proj) as GameObject;
                    p.name = projectileName;
                    p.AddComponent<ObjectTweener>();
                    projectile = p;
                    p.transform.position = new Vector3(0f, -640f, 0f);
                    p.particleSystem.Stop(true);
                    Resources.UnloadUnusedAssets();
                } else
                {
                    this.projectile = existingObj;
                }
                
            }

            // Runs after SetEquipment so InitAura sees the final equipmentID.
            InitAura();

            // Restores collider, full sprite alpha and renderer in case an earlier initialization
            // with a null Character left them off.
            healthbar.ActivateHealthBar();
            GetComponent<Collider>().enabled = true;
            Color col = sprite.color;
            col.a = 1f;
            sprite.color = col;
            GetComponent<Renderer>().enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
            this.isExist = false;
            this.health = 0;
            GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// The arrays are passed by ref but only their references are stored, so reassigning the
    /// caller's variables afterwards is not seen here.
    /// </summary>
    public void SetAlliesAndEnemies(ref InGameCharacter[] allies, ref InGameCharacter[] enemies)
    {
        this.allies = allies;
        this.enemies = enemies;
    }

    /// <summary>
    /// True when isEnemy matches Communicator.IsAttacking; Attack uses it to decide whether the
    /// fortress damage reduction applies to this character as target.
    /// </summary>
    public bool IsDefending
    {
        get
        {
            return isEnemy == Communicator.IsAttacking;
        }
    }
        
    /// <summary>
    /// Enemies get a negative x scale so they are mirrored; Abs keeps repeated calls from flipping
    /// them back.
    /// </summary>
    void AdjustSprite()
    {
        if(isEnemy)
        {
            Vector3 scale = sprite.scale;
            scale.x = -Mathf.Abs(scale.x);
            sprite.scale = scale;
        }
    }

    #region Ailments
    /// <summary>
    /// The prefabs are static and loaded once; each character instantiates its own effect objects
    /// from them.
    /// </summary>
    static GameObject curedPrefab;
    private ParticleSystem curedEffect;
    static GameObject poisonPrefab;
    private ParticleSystem poisonEffect;

    /// <summary>
    /// Each effect is created only when missing, parented 5 units toward the camera on z, and left
    /// inactive until a Play coroutine turns it on.
    /// </summary>
    void InitAilmentsEffect()
    {
        if(curedEffect == null)
        {
            if (!curedPrefab)
            {
                curedPrefab = Resources.Load("Effects/Cured") as GameObject;
            }
            GameObject cured = Instantiate(curedPrefab) as GameObject;
            cured.name = curedPrefab.name;
            cured.transform.parent = transform;
            cured.transform.localPosition = new Vector3(0f, 0f, -5f);
            curedEffect = cured.particleSystem;
            cured.SetActive(false);
        }

        if (poisonEffect == null)
        {
            if (!poisonPrefab)
            {
                poisonPrefab = Resources.Load("Effects/Poison") as GameObject;
            }

            GameObject poison = Instantiate(poisonPrefab) as GameObject;
            poison.name = poisonPrefab.name;
            poison.transform.parent = transform;
            poison.transform.localPosition = new Vector3(0f, 0f, -5f);
            poisonEffect = poison.particleSystem;
            poison.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the effect's duration so the caller can wait that long; the coroutine deactivates
    /// the effect once it stops playing.
    /// </summary>
    public float ShowPoisonEffect()
    {
        StartCoroutine(PlayPoisonEffect());
        return poisonEffect.duration;
    }

    /// <summary>
    /// Deactivating the object after playback keeps it hidden between uses.
    /// </summary>
    IEnumerator PlayPoisonEffect()
    {
        poisonEffect.gameObject.SetActive(true);
        poisonEffect.Play();
        while(poisonEffect.isPlaying)
        {
            yield return null;
        }
        poisonEffect.gameObject.SetActive(false);
    }

    IEnumerator PlayCuredEffect()
    {
        curedEffect.gameObject.SetActive(true);
        curedEffect.Play();
        while (curedEffect.isPlaying)
        {
            yield return null;
        }
        curedEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// The isPlaying flags stop a second coroutine from starting for an ailment whose visual is
    /// already running.
    /// </summary>
    public void ShowAilments()
    {
        if(isPoisoned && !isPlayingPoison)
            StartCoroutine(PlayPoisonAnimation());

        if (isSilenced && !isPlayingSilence)
            StartCoroutine(PlaySilenceAnimation());

        if (isStunned && !isPlayingStun)
            StartCoroutine(PlayStunAnimation());
    }

    //AILMENTS RELATED!
    #region STUN
    bool isImmuneStun;
    bool isStunned = false;
    bool isPlayingStun = false;
    int stunDuration;
    public GameObject StunSprite;

    public bool IsStunned
    {
        get
        {
            return isStunned;
        }
    }

    public int StunDuration
    {
        get
        {
            return stunDuration;
        }
    }

    /// <summary>
    /// Returns false with no change when the equipment grants immunity; otherwise the longer
    /// duration wins, e.g. with 3 left, applying 2 keeps 3 and applying 5 sets 5.
    /// </summary>
    public bool ApplyStun(int duration)
    {
        if (isImmuneStun)
            return false;
        
        this.isStunned = true;
        if(stunDuration < duration)
            this.stunDuration = duration;
        return true;
    }

    /// <summary>
    /// Polls isStunned every 0.133 s; once RemoveStun or ProgressAilments clears it, the cured
    /// effect plays unless the character is dead, then the stun sprite hides and idle resumes.
    /// </summary>
    IEnumerator PlayStunAnimation()
    {
        isPlayingStun = true;
        StunSprite.SetActive(true);

        AzureSoundManager2D.PlaySFX("Ailments_Stun");

        while (isStunned)
        {
            yield return new WaitForSeconds(0.133f);
        }
        if(!IsDead)
            StartCoroutine(PlayCuredEffect());

        StunSprite.SetActive(false);

        PlayAnimation("idle");
        isPlayingStun = false;
    }

    /// <summary>
    /// Clearing the flag also ends PlayStunAnimation at its next poll.
    /// </summary>
    public void RemoveStun()
    {
        this.isStunned = false;
        this.stunDuration = 0;
    }
    #endregion

    #region POISON
    bool isImmunePoison;
    bool isPoisoned = false;
    bool isPlayingPoison = false;
    bool isPoisonPaused = false;
    int poisonDuration;

    public bool IsPoisoned
    {
        get
        {
            return isPoisoned;
        }
    }

    public int PoisonDuration
    {
        get
        {
            return poisonDuration;
        }
    }

    /// <summary>
    /// Same rule as ApplyStun: immunity refuses it, otherwise the longer of the remaining and new
    /// duration is kept.
    /// </summary>
    public bool ApplyPoison(int duration)
    {
        if (isImmunePoison)
            return false;

        this.isPoisoned = true;
        if (poisonDuration < duration)
            this.poisonDuration = duration;
        return true;
    }

    public void RemovePoison()
    {
        isPoisoned = false;
        poisonDuration = 0;
    }

    /// <summary>
    /// While poisoned, t climbs to 1 s and falls back to 0, blending the sprite between the two
    /// poison colors; isPoisonPaused freezes the blend without leaving the loop.
    /// </summary>
    IEnumerator PlayPoisonAnimation()
    {
        isPlayingPoison = true;

        AzureSoundManager2D.PlaySFX("Ailments_Poison");

        bool isGreening = true;
        float blinkSpeed = 1f;
        float t = 0f;
        Color startColor = ZenvonixConstants.COLOR_POISONED2;
        Color targetColor = ZenvonixConstants.COLOR_POISONED;
        // Keeps the sprite's current alpha so the tint does not undo a fade.
        targetColor.a = sprite.color.a;

        while (isPoisoned)
        {
            if (!isPoisonPaused)
            {
                if (isGreening)
                {
                    t += Time.deltaTime;
                    if (t > blinkSpeed)
                    {
                        t = blinkSpeed;
                        isGreening = false;
                    }
                }
                else
                {
                    t -= Time.deltaTime;
                    if (t < 0f)
                    {
                        t = 0f;
                        isGreening = true;
                    }
                }

                sprite.color = Color.Lerp
                    (
                    startColor,
                    targetColor,
                    t / blinkSpeed
                    );
            }
            yield return null;
        }

        // After the poison ends the start color turns white with its own alpha kept, and t falls
        // back to 0 so the sprite eases from its current tint to it, e.g. from t 0.6 this takes
        // about 0.6 s.
        startColor.r = 1f; startColor.g = 1f; startColor.b = 1f;
        while(t > 0f)
        {
            t -= Time.deltaTime;
            if(t < 0f)
            {
                t = 0f;
            }
            sprite.color = Color.Lerp
            (
                startColor,
                targetColor,
                t / blinkSpeed
            );
            yield return null;
        }

        isPlayingPoison = false;
    }
    #endregion

    #region SILENCE
    bool isImmuneSilence;
    bool isSilenced = false;
    bool isPlayingSilence = false;
    int silenceDuration;
    public tk2dSpriteAnimator SilenceSprite;

    public bool IsSilenced
    {
        get
        {
            return isSilenced;
        }
    }

    public int SilenceDuration
    {
        get
        {
            return silenceDuration;
        }
    }

    /// <summary>
    /// Same rule as ApplyStun: immunity refuses it, otherwise the longer duration is kept.
    /// </summary>
    public bool ApplySilence(int duration)
    {
        if (isImmuneSilence)
            return false;

        this.isSilenced = true;
        if (silenceDuration < duration)
            this.silenceDuration = duration;
        return true;
    }

    /// <summary>
    /// Shows the silence sprite fully opaque while silenced, polling every 0.133 s; afterwards the
    /// cured effect plays unless dead and the sprite fades over 0.5 s, e.g. alpha 0.5 at 0.25 s,
    /// before it is stopped and hidden.
    /// </summary>
    IEnumerator PlaySilenceAnimation()
    {
        isPlayingSilence = true;
        SilenceSprite.gameObject.SetActive(true);
        SilenceSprite.Sprite.color = Color.white;
        SilenceSprite.Play("silence");

        AzureSoundManager2D.PlaySFX("Ailments_Silence");

        while (isSilenced)
        {
            yield return new WaitForSeconds(0.133f);
        }

        float t = 0f;
        float duration = 0.5f;
        Color col = SilenceSprite.Sprite.color;
        if(!IsDead)
            StartCoroutine(PlayCuredEffect());

        while(t < duration)
        {
            t += Time.deltaTime;
            if(t >= duration)
            {
                t = duration;
            }
            col.a = 1f - t / duration;
            SilenceSprite.Sprite.color = col;
            yield return null;
        }
        SilenceSprite.Stop();
        SilenceSprite.gameObject.SetActive(false);

        
        isPlayingSilence = false;
    }

    public void RemoveSilence()
    {
        this.isSilenced = false;
        this.silenceDuration = 0;
    }
    #endregion

    public void CureAll()
    {
        RemoveStun();
        RemoveSilence();
        RemovePoison();
    }

    /// <summary>
    /// IDs 1, 2 and 3 clear poison, silence and stun; any other ID does nothing.
    /// </summary>
    public void Cure(int ailmentID)
    {
        switch(ailmentID)
        {
            case 1:
                RemovePoison();
                break;
            case 3:
                RemoveStun();
                break;
            case 2:
                RemoveSilence();
                break;
        }
    }

    /// <summary>
    /// Each call takes one from every active ailment's duration, so a duration of 1 ends on the
    /// next call; clearing a flag here is what lets the visual coroutines finish.
    /// </summary>
    public void ProgressAilments()
    {
        if (isStunned)
        {
            stunDuration--;
            if (stunDuration <= 0)
            {
                isStunned = false;
            }

        }
        if (isSilenced)
        {
            silenceDuration--;
            if (silenceDuration <= 0)
            {
                isSilenced = false;
            }
        }

        if (isPoisoned)
        {
            poisonDuration--;
            if (poisonDuration <= 0)
            {
                isPoisoned = false;
            }
        }
    }
    #endregion

    #region Buffs
    public bool HasActiveBuff()
    {
        if (buffs == null)
            return false;

        return buffs.Count > 0;
    }

    /// <summary>
    /// Matches by buffName only, so the equipment buff, named after its equipment, also counts.
    /// </summary>
    public bool HasBuff(string buffName)
    {
        if (buffs == null)
            return false;

        for (int i = 0; i < buffs.Count; i++)
        {
            if(buffs[i].buffName == buffName)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Permanent buffs, such as the one SetEquipment adds, are skipped; any other buff with
    /// positive atk, cr or cd counts.
    /// </summary>
    public bool HasOffensiveBuff()
    {
        if (buffs == null)
            return false;

        for (int i = 0; i < buffs.Count; i++)
        {
            if (buffs[i].isPermanent)
                continue;
            if (buffs[i].atk > 0 || buffs[i].cr > 0f || buffs[i].cd > 0f)
                return true;
        }
        return false;
    }

    // returns an array of active buffs
    public Buff[] GetBuffs()
    {
        // ToArray returns a new array, so adding to or removing from it does not change the list.
        if (buffs == null)
            return null;

        return buffs.ToArray();
    }

    /*
     * This applies new buff to character if the buff they have are expired or doesn't exist.
     * Otherwise the buff duration would be refreshed.
     */
    public void ApplyBuff(Buff newBuff)
    {
        // A null buff is ignored; the buff is copied so later edits to the caller's object do not
        // reach this character, and a match found by IndexOf under Buff equality gets its duration
        // refreshed instead of a second entry.
        if (newBuff == null)
            return;
        Buff buff = new Buff(newBuff);
        int index = buffs.IndexOf(buff);
        if (index < 0)
        {
            buffs.Add(buff);
        }
        else
        {
            buffs[index].duration = buff.duration;
        }
        if (HasActiveBuff())
        {
            UpdateBuffBonus();
        }
    }

    /// <summary>
    /// Rebuilds currentBonus from zero so removed buffs stop counting, e.g. buffs with atk 5 and 10
    /// give atk 15.
    /// </summary>
    void UpdateBuffBonus()
    {
        ResetBuffBonus();

        for(int i = 0; i < buffs.Count; i++)
        {
            currentBonus.HP += buffs[i].hp;
            currentBonus.AP += buffs[i].ap;
            currentBonus.atk += buffs[i].atk;
            currentBonus.acc += buffs[i].acc;
            currentBonus.cd += buffs[i].cd;
            currentBonus.cr += buffs[i].cr;
            currentBonus.eva += buffs[i].eva;
            currentBonus.regenHP += buffs[i].regenHP;
            currentBonus.regenAP += buffs[i].regenAP;
        }
    }

    void RemoveBuffs()
    {
        buffs.Clear();
        ResetBuffBonus();
    }

    void ResetBuffBonus()
    {
        currentBonus.HP = 0;
        currentBonus.AP = 0;
        currentBonus.atk = 0;
        currentBonus.acc = 0f;
        currentBonus.cd = 0f;
        currentBonus.cr = 0f;
        currentBonus.eva = 0f;
        currentBonus.regenHP = 0;
        currentBonus.regenAP = 0;
    }

    /// <summary>
    /// Active buffs lose duration, then inactive ones are removed and the index stepped back so the
    /// next buff is not skipped; the bonus is rebuilt afterwards.
    /// </summary>
    public void ProgressBuff()
    {
        if(buffs != null)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i] != null && buffs[i].IsActive())
                {
                    buffs[i].ReduceDuration();
                }
                if (!buffs[i].IsActive())
                {
                    buffs.Remove(buffs[i]);
                    i--;
                }
            }

            UpdateBuffBonus();
        }
    }

    public int GetRegenHP()
    {
        return currentBonus.regenHP;
    }

    /// <summary>
    /// Only the first active buff with a counter counts because of the break; Attack deals this
    /// amount back to the attacker.
    /// </summary>
    public int GetCounter()
    {
        int counter = 0;
        if(buffs != null)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i] != null && buffs[i].IsActive() && buffs[i].HasCounter())
                {
                    counter += buffs[i].counter;
                    break;
                }
            }
        }
        return counter;
    }

    /// <summary>
    /// Same first-match rule as GetCounter; Attack treats the value as a percentage cut, e.g.
    /// shield 30 leaves 70% of the damage.
    /// </summary>
    public float GetShield()
    {
        float shield = 0f;
        if (buffs != null)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffs[i] != null && buffs[i].IsActive() && buffs[i].HasShield())
                {
                    shield += buffs[i].shield;
                    break;
                }
            }
        }
        return shield;
    }
    #endregion

    #region Equipments
    /// <summary>
    /// Public so it can be set in the inspector; read by InitCharacter, InitAura and Revive.
    /// </summary>
    public int equipmentID;

    public int EquipmentID
    {
        get
        {
            return equipmentID;
        }
    }

    /// <summary>
    /// Unknown IDs change nothing, leaving immunities and the equipment buff as they were; a known
    /// ID refills health and AP, so calling this mid-battle also heals.
    /// </summary>
    public void SetEquipment(int eqID)
    {
        if (ZenvonixData.EquipmentDictionary.ContainsKey(eqID))
        {
            equipmentID = eqID;

            EquipmentData eqData = ZenvonixData.EquipmentDictionary[equipmentID];

            isImmuneStun = eqData.AntiStun;
            isImmunePoison = eqData.AntiPoison;
            isImmuneSilence = eqData.AntiSilence;

            Buff eq = new Buff();
            eq.hp = eqData.HP;
            eq.ap = eqData.AP;
            eq.atk = eqData.Damage;
            eq.acc = eqData.Accuracy;
            eq.buffName = eqData.Name;
            eq.cd = eqData.CD;
            eq.cr = eqData.CR;
            eq.eva = eqData.Evasion;
            // Marked permanent so HasOffensiveBuff ignores it.
            eq.isPermanent = true;
            eq.regenHP = eqData.RegenHP;
            eq.regenAP = eqData.RegenAP;
            ApplyBuff(eq);
            UpdateBuffBonus();

            health = MaxHealth;
            UpdateHealth();
            ap = MaxAP;
            UpdateAP();
        }
    }
    #endregion

    /// <summary>
    /// Raises the event only when it has subscribers; virtual so subclasses can change the
    /// reaction.
    /// </summary>
    protected virtual void OnHealthChangedHandler(float percentage, int hp)
    {
        if (OnHealthChanged != null)
            OnHealthChanged(percentage, hp);
    }

    protected virtual void OnAPChangedHandler(float percentage, int ap)
    {
        if (OnAPChanged != null)
            OnAPChanged(percentage, ap);
    }

    #region Animation
    /// <summary>
    /// Disabling the object stops its coroutines, so active ailments restart their visuals when it
    /// is enabled again.
    /// </summary>
    void OnEnable()
    {
        if (isPoisoned)
            StartCoroutine(PlayPoisonAnimation());

        if (isSilenced)
            StartCoroutine(PlaySilenceAnimation());

        if (isStunned)
            StartCoroutine(PlayStunAnimation());
    }

    /// <summary>
    /// Resets the visuals and isPlaying flags so OnEnable or ShowAilments can start fresh
    /// coroutines; the poison tint becomes white with the alpha kept.
    /// </summary>
    void OnDisable()
    {
        if (isPoisoned)
        {
            Color col = Color.white;
            col.a = sprite.color.a;
            sprite.color = col;
            isPlayingPoison = false;
        }

        if (isSilenced)
        {
            SilenceSprite.Stop();
            SilenceSprite.gameObject.SetActive(false);
            isPlayingSilence = false;
        }

        if (isStunned)
        {
            StunSprite.SetActive(false);
            isPlayingStun = false;
        }           
    }
    #endregion

    #region Getter and setters
    public Character BaseChar
    {
        get
        {
            return baseChar;
        }
        set
        {
            baseChar = value;
        }
    }

    public int Skill1
    {
        get
        {
            return skill1;
        }
    }

    public int Skill1Level
    {
        get
        {
            return skill1Level;
        }
    }

    public int Skill2
    {
        get
        {
            return skill2;
        }
    }

    public int Skill2Level
    {
        get
        {
            return skill2Level;
        }
    }

    /// <summary>
    /// Returns the level of the slot holding skillID, checking skill1 first; unknown IDs give 0.
    /// </summary>
    public int SkillLevel(int skillID)
    {
        if (skill1 == skillID)
        {
            return skill1Level;
        }
        else if (skill2 == skillID)
        {
            return skill2Level;
        }
        return 0;
    }

    #region Health property
    public int Health
    {
        get
        {
            return health;
        }
    }

    /// <summary>
    /// e.g. base 200, buff HP 50 and rank HP 20 give 270; buff changes shift this at once, while
    /// health is only clamped when it next changes.
    /// </summary>
    public int MaxHealth
    {
        get
        {
            return maxHealth + currentBonus.HP + bonus.HP;
        }
    }

    /// <summary>
    /// baseHealthRegen is set to 0 in InitCharacter, so regeneration comes only from buffs.
    /// </summary>
    public int HPRegen
    {
        get
        {
            return baseHealthRegen + currentBonus.regenHP;
        }
    }

    // This method will add <val> as health. Maximum health is MaxHealth
    public void RecoverHealth(int val)
    {
        // Dead characters are not healed here; Revive brings them back. Overflow is clipped, e.g.
        // 180 plus 50 with max 200 gives 200, and no event is raised until UpdateHealth.
        if (!IsDead)
        {
            lastHealth = health;
            health += val;
            if (health > MaxHealth)
            {
                health = MaxHealth;
            }
        }
    }

    // This method will regenerate HP to character according to his/her regen stat
    // Maximum health is MaxHealth
    public void RegenHealth()
    {
        // Same cap as RecoverHealth, with HPRegen as the amount.
        if (!IsDead)
        {
            lastHealth = health;

            health += HPRegen;
            if (health > MaxHealth)
            {
                health = MaxHealth;
            }
        }
    }

    // This method will decrease <val> from health. Minimum health is 0
    public void ReduceHealth(int val)
    {
        // Health floors at 0, e.g. 10 minus 15 gives 0; reaching 0 disables the collider.
        if (!IsDead)
        {
            lastHealth = health;
            health = health > val ? health - val : 0;
            if (IsDead)
            {
                GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Re-applies the equipment, which refills health and AP, re-enables the collider, fades the
    /// sprite in over 0.5 s, refreshes the bar and events, and shows the aura again.
    /// </summary>
    public void Revive()
    {
        SetEquipment(equipmentID);
        health = MaxHealth;
        ap = MaxAP;
        GetComponent<Collider>().enabled = true;

        StartCoroutine(FadeInSprite());

        PlayIdleAnimation();

        healthbar.ActivateHealthBar();
        UpdateHealth();
        UpdateAP();

        if (health > 0 && aura != null)
        {
            aura.SetActive(true);
        }
    }

    /// <summary>
    /// Alpha rises linearly from 0 to 1 over 0.5 s, e.g. 0.5 at 0.25 s.
    /// </summary>
    IEnumerator FadeInSprite()
    {
        float t = 0f;
        float duration = 0.5f;
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
                t = duration;
            Color col = sprite.color;
            col.a = t / duration;
            sprite.color = col;
            yield return null;
        }
    }

    /// <summary>
    /// Uses real health; the aura is hidden once health reaches 0.
    /// </summary>
    public void UpdateHealth()
    {
        OnHealthChangedHandler((float)health / (float)MaxHealth, health);

        if(health <= 0 && aura != null)
        {
            aura.SetActive(false);
        }
    }

    /// <summary>
    /// Works from the health bar's shown value instead of real health, e.g. shown 80 and damage 30
    /// report 50, clamped at 0, whatever the real health is.
    /// </summary>
    public void UpdateHealth(int damage)
    {
        float shownHP = healthbar.CurrentShownHP - damage;
        if (shownHP < 0f)
            shownHP = 0f;
        OnHealthChangedHandler(shownHP / MaxHealth, (int)shownHP);

        if (shownHP <= 0f && aura != null)
        {
            aura.SetActive(false);
        }
    }
    #endregion

    #region ActionPoints Property
    public int AP
    {
        get
        {
            return ap;
        }
    }

    /// <summary>
    /// Unlike MaxHealth, no rank bonus is added here.
    /// </summary>
    public int MaxAP
    {
        get
        {
            return maxAP + currentBonus.AP;
        }
    }

    // This method will decrease <val> from AP. Minimum AP is 0
    public void ReduceAP(int amount)
    {
        // AP floors at 0; no event is raised, so UpdateAP must follow to refresh listeners.
        if (!IsDead)
        {
            lastAP = ap;
            ap = ap > amount ? ap - amount : 0;
        }
    }

    public int APRegen
    {
        get
        {
            return baseAPRegen + currentBonus.regenAP;
        }
    }

    // This method will regenerate AP to character according to his/her regen stat
    // Maximum AP is MaxAP
    public void RegenAP()
    {
        if (!IsDead)
        {
            lastAP = ap;
            ap += APRegen;
            if (ap > MaxAP)
            {
                ap = MaxAP;
            }
        }
    }

    /// <summary>
    /// Same cap as RegenAP() but with a given amount and no event.
    /// </summary>
    public void RegenAP(int i)
    {
        if (IsDead)
            return;

        lastAP = ap;
        ap += i;
        if (ap > MaxAP)
        {
            ap = MaxAP;
        }
    }

    /// <summary>
    /// With updateImmediately false, the caller must call UpdateAP later to raise the event.
    /// </summary>
    public void RecoverAP(int val, bool updateImmediately)
    {
        if (!IsDead)
        {
            lastAP = ap;
            ap += val;
            if (ap > MaxAP)
            {
                ap = MaxAP;
            }
            if(updateImmediately)
                UpdateAP();
        }
    }

    /// <summary>
    /// Also sets lastAP to ap, so LastAPPercentage then matches the shown value.
    /// </summary>
    public void UpdateAP()
    {
        OnAPChangedHandler((float)ap / (float)MaxAP, ap);
        lastAP = ap;
    }
    #endregion

    public HealthBarController HealthBar
    {
        get
        {
            return healthbar;
        }
    }

    // Is the character died?
    public bool IsDead
    {
        get
        {
            // Health of 0 or below counts as dead, so a character initialized with a null
            // Character is dead too.
            return health <= 0;
        }
    }

    // Is This character exist in game?
    public bool IsExist
    {
        get
        {
            return isExist;
        }
    }

    public void RemoveBuffAndAilments()
    {
        CureAll();
        RemoveBuffs();
    }   

    public int Damage
    {
        get
        {
            return damage;
        }
    }

    public int TotalDamage
    {
        get
        {
            // Buff atk and rank DMG are added to the base damage.
            return damage + currentBonus.atk + bonus.DMG;
        }
    }

    #region Portrait
    public string PortraitName
    {
        get
        {
            return portraitName;
        }
    }
    #endregion

    #region Accuracy property
    public float Accuracy
    {
        get
        {
            return acc;
        }
    }

    public float TotalAccuracy
    {
        get
        {
            return acc + currentBonus.acc + bonus.ACC;
        }
    }
    #endregion

    #region Evasion property
    public float Evasion
    {
        get
        {
            return eva;
        }
    }

    public float TotalEvasion
    {
        get
        {
            return eva + currentBonus.eva + bonus.EVA;
        }
    }
    #endregion

    #region Critical Rate property
    public float CriticalRate
    {
        get
        {
            return cr;
        }
    }

    public float TotalCR
    {
        get
        {
            // No rank bonus is added to the critical rate.
            return cr + currentBonus.cr;
        }
    }
    #endregion

    #region Critical Damage property
    public float CriticalDamage
    {
        get
        {
            return cd;
        }
    }

    public float TotalCriticalDamage
    {
        get
        {
            // Buff cd is divided by 100 before adding, e.g. cd 0.5 with buff cd 25 gives 0.75;
            // Attack adds damage times this on a critical.
            return cd + (currentBonus.cd / 100f);
        }
    }
    #endregion

    public BattlePosition Position
    {
        get
        {
            return position;
        }
        // Setting also links the BattlePosition back to this character.
        set
        {
            position = value;
            position.Character = this;
        }
    }

    /// <summary>
    /// Read from the current BattlePosition, so Position must be set first.
    /// </summary>
    public int Range
    {
        get
        {
            return Position.Range;
        }
    }

    public void FlipSprite()
    {
        sprite.FlipX = !sprite.FlipX;
    }

    public int Type
    {
        get
        {
            return type;
        }
    }

    public bool IsMelee
    {
        get
        {
            return type == 0;
        }
    }

    // return in seconds
    public float GetAnimationDuration()
    {
        // Length in seconds of the current clip, e.g. 12 frames at 24 fps gives 0.5 s.
        return ((float)spriteAnimator.CurrentClip.frames.Length / (float)spriteAnimator.CurrentClip.fps);
    }

    public GameObject Projectile
    {
        get
        {
            return projectile;
        }
    }

    public bool IsAnimating(string animName)
    {
        return spriteAnimator.IsPlaying(animName);
    }
    #endregion

    #region Hit Calculation
    public float ApproxHit(InGameCharacter target)
    {
        // if target is stunned, the hit chance is above 100
        if (target.IsStunned)
            return 200f;
        // Total accuracy minus the target's total evasion, e.g. 90 minus 20 gives 70; Attack adds
        // the overdrive accuracy bonus to this.
        return TotalAccuracy - target.TotalEvasion;
    }
    #endregion

    #region Allies and enemies
    public InGameCharacter[] Allies
    {
        get
        {
            return allies;
        }
    }

    /// <summary>
    /// Counts living allies whose Range is not 2, taken from the array passed to
    /// SetAlliesAndEnemies.
    /// </summary>
    public int FrontlineAlliesCount
    {
        get
        {
            int count = 0;
            for(int i = 0; i < allies.Length; i++)
            {
                if (allies[i].Range != 2 && !allies[i].IsDead)
                    count++;
            }
            return count;
        }
    }

    public InGameCharacter[] Enemies
    {
        get
        {
            return enemies;
        }
    }
    #endregion

    /// <summary>
    /// Only stores the handicap; it takes effect in the next InitCharacter.
    /// </summary>
    public void ApplyHandicap(IngameHandicap handicap)
    {
        this.handicap = handicap;
    }

    #region Valid Attack Target Search
    /// <summary>
    /// Melee characters at Range 0 or 1 get up to two living enemies at Range 0, melee elsewhere
    /// get null, and ranged ones get up to four living enemies not at Range 2, in enemies array
    /// order.
    /// </summary>
    public List<InGameCharacter> GetValidAttackTarget()
    {
        List<InGameCharacter> target = null;
        // melee char can only attack melee char in melee position
        if (IsMelee)
        {
            if (Range == 0 || Range == 1)
            {
                target = new List<InGameCharacter>(2);
                
                // Look for melee character first
                for (int i = 0; i < enemies.Length; i++)
                {
                    if (!enemies[i].IsDead && enemies[i].Range == 0)
                    {
                        target.Add(enemies[i]);
                        if (target.Count == 2)
                            break;
                    }
                }
            }
        }
        else
        {
            target = new List<InGameCharacter>(4);

            // Then find all other target
            for (int i = 0; i < enemies.Length; i++)
            {
                if (!enemies[i].IsDead && enemies[i].Range != 2)
                {
                    target.Add(enemies[i]);
                    if (target.Count == 4)
                        break;
                }
            }
        }

        return target; // return list target to attack
    }
    #endregion

    #region Attack skills
    public AttackResult Attack(InGameCharacter target, ODBarController.ODResult ODBonus)
    {
        AttackResult result = new AttackResult();
        bool success = false;

        // Check if this character have enough ActionPoint to attack
        if (ap >= 2)
        {
            ReduceAP(2);
            
            // uses the accuracy and evasion data first
            float successRate = ApproxHit(target) + ODBonus.accBonus;
            if (AzureRNG.TryChance(successRate))
            {
                result.IsHit = true;
                float reduction = 0f;
                // The fortress reduction applies only outside PVP and dungeons, and only when the
                // target is defending.
                if(!Communicator.IsPVP && !Communicator.IsDungeon)
                    reduction = target.IsDefending ? ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel] : 0;

                // Shield and reduction are percentage points, e.g. shield 20 and reduction 10 give
                // 0.7; a sum past 100 clamps to 0.
                float dmgMultiplier = (100f - target.GetShield() - reduction) / 100f;
                if (dmgMultiplier <= 0f)
                    dmgMultiplier = 0f;
                // e.g. damageBonus 0.5 with multiplier 0.7 gives 1.05, so TotalDamage 100 deals
                // 105.
                float odExtraDamage = (1f + ODBonus.damageBonus) * dmgMultiplier;
                float damage = TotalDamage * odExtraDamage;
                float cr = TotalCR + ODBonus.critRateBonus;
                    
                if(AzureRNG.TryChance(cr))
                {
                    result.IsCritical = true;
                    // A critical adds damage times TotalCriticalDamage, e.g. 105 with 0.75 gives
                    // 183.75, truncated to 183; every hit deals at least 1, even at multiplier 0.
                    int dmg = (int)((damage) + (damage * TotalCriticalDamage));
                    if (dmg <= 1)
                        dmg = 1;
                    result.Damage = dmg;
                    target.ReduceHealth(dmg);
                }
                else
                {
                    result.IsCritical = false;
                    int dmg = (int)damage;
                    if (dmg <= 1)
                        dmg = 1;
                    result.Damage = dmg;
                    target.ReduceHealth(dmg);
                }

                result.IsTargetDead = target.IsDead;

                success = true;
            }
            else
            {
                result.IsHit = false;
                success = true;
            }
        } else
        {
            Debug.Log("Not enough AP");
            success = false;
        }

        // A miss still counts as success: AP is spent and the AP event raised, but no counter is
        // taken.
        if (success)
        {
            UpdateAP();

            result.Attacker = this;
            result.Target = target;

            if(result.IsHit)
            {
                // The counter value is dealt back to the attacker after its hit lands and can kill
                // it.
                int counter = target.GetCounter();
                if(counter > 0)
                {
                    result.SelfDamage = counter;
                    ReduceHealth(counter);
                    result.IsAttackerDead = IsDead;
                }
            }

            result.Location = target.transform.position;

            // Disables the dead target's collider, as ReduceHealth already does.
            if (result.IsTargetDead)
                result.Target.GetComponent<Collider>().enabled = false;
            return result;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Plain attack with every overdrive bonus at zero.
    /// </summary>
    public AttackResult Attack(InGameCharacter target)
    {
        return Attack(target, new ODBarController.ODResult(0f, 0f, 0f));
    }

    #endregion
    /// <summary>
    /// skillIndex 0 uses skill1 and any other value skill2; SkillResolver applies the effects with
    /// this character as caster.
    /// </summary>
    public SkillResult UseSkill(InGameCharacter target, int skillIndex) // assumed that AP is used on the caller function
    {
        SkillData skillData = ZenvonixData.SkillDictionary[skillIndex == 0 ? this.skill1 : this.skill2];
        SkillResult result = SkillResolver.ResolveEffects(target, this, skillData, skillIndex);
        return result;
    }

    #region Skill's helper functions
    /// <summary>
    /// A null or empty target list both count as out of range.
    /// </summary>
    public bool IsOutOfRange
    {
        get
        {
            List<InGameCharacter> foes = GetValidAttackTarget();
            if (foes == null)
                return true;
            return foes.Count <= 0;
        }
    }

    /// <summary>
    /// Like IsOutOfRange, but a stun also restricts.
    /// </summary>
    public bool IsAttackRestricted
    {
        get
        {
            if (isStunned)
                return true;
            List<InGameCharacter> foes = GetValidAttackTarget();
            if (foes == null)
                return true;
            return foes.Count <= 0;
        }
    }

    public bool IsAPEnoughToAttack
    {
        get
        {
            return ap >= 2;
        }
    }

    /// <summary>
    /// Checks stun, the 2 AP that Attack needs, and a non-empty target list.
    /// </summary>
    public bool CanAttack()
    {
        if (isStunned)
            return false;
        if (ap < 2)
            return false;
        List<InGameCharacter> foes = GetValidAttackTarget();
        if (foes == null)
            return false;
        return foes.Count > 0;
    }

    public bool HasSkill(int skillID)
    {
        if (skillID <= 0)
            return false;
        return skill1 == skillID || skill2 == skillID;
    }

    /*
     * SKILL COST 
     */
    public bool IsApEnoughToSkill(int skillID)
    {
        int reqAP = ZenvonixData.SkillDictionary[skillID].APCost;
        return AP >= reqAP;
    }

    public bool IsHpEnoughToSkill(int skillID)
    {
        // Percentage HP costs pass; flat costs need health strictly above the cost, e.g. health 10
        // and cost 10 fails.
        if (ZenvonixData.SkillDictionary[skillID].isHPPercentage)
            return true;

        int reqHP = ZenvonixData.SkillDictionary[skillID].HPCost;
        return Health > reqHP;
    }

    /*
     * SKILL USAGE
     */
    public bool IsSkillRestricted(int skillID)
    {
        // Unlike CanUseSkill, ownership of the skill is checked here but AP is not.
        if (isStunned || isSilenced)
            return true;
        return !HasSkill(skillID);
    }

    /// <summary>
    /// IDs below 1 are refused before the dictionary is read; ownership is not checked.
    /// </summary>
    public bool CanUseSkill(int skillID)
    {
        if (skillID < 1)
            return false;
        if (isSilenced)
            return false;
        if (isStunned)
            return false;
        int reqAP = ZenvonixData.SkillDictionary[skillID].APCost;
        return AP >= reqAP;
    }
        
    #endregion

    #region Sprite and Animation
    public tk2dSprite Sprite
    {
        get
        {
            return sprite;
        }
    }

    public void ChangeSprite(string spriteName)
    {
        sprite.SetSprite(spriteName);
    }

    public void PlayIdleAnimation()
    {
        // Dead characters show stagger, stunned ones stun, others idle.
        spriteAnimator.Play(IsDead ? "stagger" : (isStunned ? "stun" : "idle"));
    }

    public void PlayAnimation(string animName)
    {
        spriteAnimator.Stop();
        spriteAnimator.Play(animName);
    }

    public void StopAnimation()
    {
        spriteAnimator.Stop();
    }

    public void StopAllAnimation()
    {
        // StopAllCoroutines ends the ailment loops without clearing their isPlaying flags;
        // ResumeAnimation clears them before restarting.
        StopAllCoroutines();
        spriteAnimator.Pause();
        poisonEffect.gameObject.SetActive(false);
        StunSprite.SetActive(false);
        SilenceSprite.gameObject.SetActive(false);
    }

    public void ResumeAnimation()
    {
        spriteAnimator.Resume();
        isPlayingPoison = false;
        isPlayingSilence = false;
        isPlayingStun = false;
        ShowAilments();
    }
    #endregion

    #region Movement
    public void MoveTo(Vector3 pos, float duration)
    {
        tweener.TweenTo(pos, duration);
    }

    public bool IsMoving
    {
        get
        {
            return tweener.IsTweening;
        }
    }
    #endregion

    /// <summary>
    /// Callback passed to LoadAnimation; clearing isLoading ends WaitUntilLoaded.
    /// </summary>
    void SetDefaultShader()
    {
        GetComponent<Renderer>().sharedMaterial.shader = defaultShader;
        GetComponent<Renderer>().sharedMaterial.renderQueue = defaultShader.renderQueue;

        isLoading = false;
    }

    public void BlinkWhite()
    {
        // isBlinkWhite prevents overlapping blinks.
        if(!isBlinkWhite)
            StartCoroutine(StartBlinkWhite());
    }

    /// <summary>
    /// Switches to the white shader, ramps the whiteness property from 0 to 1 over 0.2 s and back
    /// over 0.2 s, then restores the default shader and resumes the animator.
    /// </summary>
    IEnumerator StartBlinkWhite()
    {
        isBlinkWhite = true;
        GetComponent<Renderer>().sharedMaterial.shader = whiteShader;
        spriteAnimator.Stop();
        float t = 0f;
        float dur = 0.2f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            GetComponent<Renderer>().material.SetFloat(whiteness, t / dur);
            yield return null;
        }
        t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
                t = dur;
            GetComponent<Renderer>().material.SetFloat(whiteness, 1f - t / dur);
            yield return null;
        }
        GetComponent<Renderer>().sharedMaterial.shader = defaultShader;
        spriteAnimator.Play();
        isBlinkWhite = false;
    }

    /// <summary>
    /// Polls every 0.167 s until SetDefaultShader clears isLoading.
    /// </summary>
    IEnumerator WaitUntilLoaded()
    {
        isLoading = true;
        while (isLoading)
        {
            yield return new WaitForSeconds(0.167f);
        }
    }

    public IEnumerator Shake(float duration)
    {
        // The second argument grows with duration, e.g. 0.5 s passes 5; the coroutine ends when
        // the tween stops.
        tweener.Shake(true, (int)(10 * duration), duration, 2f);
        while (tweener.IsTweening)
        {
            yield return null;
        }
    }

    public IEnumerator Reposition()
    {
        return MoveToBattlePosition(true);
    }

    #region Battle Position
    public IEnumerator MoveToBattlePosition(bool dashing)
    {
        // Activates the object first; it moves only when not already in place, tweening for 0.25
        // s, with a dash animation when dashing and stun or idle afterwards.
        gameObject.SetActive(true);
        if (transform.position != position.transform.position)
        {
            if(dashing)
            {
                StopAnimation();
                PlayAnimation("dash");
            }
            tweener.TweenTo(position.transform.position, 0.25f);
            while (tweener.IsTweening)
            {
                yield return null;
            }
            if (dashing)
                PlayAnimation(isStunned ? "stun" : "idle");
        }
    }

    public void StepForward()
    {
        // Stunned characters do not step; the shared stepOffset is added to the position's
        // location.
        if (!isSteppingForward && !isStunned)
        {
            tweener.TweenTo(position.transform.position + stepOffset, 0.2f);
            isSteppingForward = true;
        }
    }

    public void BackToBattlePosition()
    {
        if (isSteppingForward)
        {
            tweener.TweenTo(position.transform.position, 0.2f);
            isSteppingForward = false;
        }
    }

    public void SetBattlePositionAndTeleport(BattlePosition pos)
    {
        // Uses the Position setter, so the slot is linked back to this character before the move.
        Position = pos;
        transform.position = position.transform.position;
    }

    public void TeleportToBattlePosition()
    {
        // Temporarily activates the object to move it, then restores its previous active state.
        bool isActive = gameObject.activeInHierarchy;
        gameObject.SetActive(true);
        transform.position = position.transform.position;
        gameObject.SetActive(isActive);
    }

    public void SwapPosition(BattlePosition pos, bool teleport)
    {
        // An occupant of pos is handed this character's current slot; with teleport both Position
        // fields change and both characters move, without it only the slots' Character links
        // change.
        InGameCharacter gc = null;
        if(pos.IsOccupied)
        {
            
            gc = pos.Character;
            if (teleport)
            {
                gc.SetBattlePositionAndTeleport(position);
            }
            position.Character = gc;
        }

        
        if(teleport)
        {
            SetBattlePositionAndTeleport(pos);
        }
        
        pos.Character = this;
    }
    #endregion
}
