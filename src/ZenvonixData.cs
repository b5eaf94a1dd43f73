/*
 * Holds the game's static lookup tables and queues sprite-animation loads. The first instance's
 * Awake fills every dictionary from CSV text assets in Resources, skipping each header row. It
 * loads the target and effect name maps before the item and skill tables that look names up in
 * them, then sorts equipment into rarity buckets 1–7. Later copies destroy their own game object,
 * while the first persists across scenes. LoadAnimation adds a load step and a follow-up step to a
 * list that RunRoutine runs one at a time. Each load fills AnimDictionary from Resources, an asset
 * bundle or a dummy fallback. Skill descriptions are built by putting effect values into
 * placeholders.
 */
using System.Linq;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* ------------------------ This script contains the data of the heroes ---------------------- */

[AddComponentMenu("Persistent/ZenvonixData")]
public class ZenvonixData : MonoBehaviour
{
    /* Class Variables */
    //ZenvonixDB
    public static Dictionary<string, int> TargetDictionary;
    /// <summary>
    /// Effect name to numeric ID, looked up when item and skill effects are parsed.
    /// </summary>
    public static Dictionary<string, int> EffectDictionary;
    /// <summary>
    /// Reward name from column 1 to ID from column 0.
    /// </summary>
    public static Dictionary<string, int> RewardDictionary;
    public static Dictionary<int, ItemData> ItemDictionary;
    public static Dictionary<int, UnitData> UnitDictionary;
    public static Dictionary<int, SkillData> SkillDictionary;
    public static Dictionary<int, EquipmentData> EquipmentDictionary;
    public static Dictionary<int, BattleQuestData> QuestDictionary;
    public static Dictionary<int, RankData> RankDictionary;
    public static Dictionary<int, FusionData> FusionDictionary;

    //Anim Library
    public static Dictionary<string, tk2dSpriteAnimation> AnimDictionary;

    //For quick access
    public static EquipmentData[][] Equipments;

    /// <summary>
    /// Set by the first Awake; the static LoadAnimation calls run through it, so they need an
    /// instance that has already awakened.
    /// </summary>
    public static ZenvonixData instance;

    /// <summary>
    /// Queue of pending steps. The head is removed only after it completes, and steps added during
    /// a run are picked up by the same loop.
    /// </summary>
    private List<IEnumerator> routines;
    /// <summary>
    /// True while RunRoutine is draining the queue, so Run does not start a second runner.
    /// </summary>
    private bool isRunning;

    /* ---------------------------------------- INITIALIZATION -------------------------------------- */
    void Awake()
    {
        // Uses Unity's object truth test, so a destroyed instance also counts as missing.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            Application.targetFrameRate = 60;

            //Initialize the Dictionary 
            TargetDictionary = new Dictionary<string, int>();
            EffectDictionary = new Dictionary<string, int>();
            RewardDictionary = new Dictionary<string, int>();
            ItemDictionary = new Dictionary<int, ItemData>();
            UnitDictionary = new Dictionary<int, UnitData>();
            SkillDictionary = new Dictionary<int, SkillData>();
            EquipmentDictionary = new Dictionary<int, EquipmentData>();
            QuestDictionary = new Dictionary<int, BattleQuestData>();
            AnimDictionary = new Dictionary<string, tk2dSpriteAnimation>();
            RankDictionary = new Dictionary<int, RankData>();
            FusionDictionary = new Dictionary<int, FusionData>();

            routines = new List<IEnumerator>();

            //Load the Dictionary with data from the text files in the Resources Folder
            LoadTargetDB();
            // These must run before LoadItemDB and LoadSkillDB, which index TargetDictionary and
            // EffectDictionary and throw KeyNotFoundException on a name that is absent.
            LoadEffectDB();
            LoadRewardDB();
            LoadItemDB();
            LoadUnitDB();
            LoadSkillDB();
            LoadEquipmentDB();
            LoadBattleQuestDB();
            LoadRankDB();
            LoadFusionDB();

            // Bucket i holds equipment of rarity i+1; rarities outside 1–7 go in no bucket.
            Equipments = new EquipmentData[7][];

            for (int i = 0; i < 7; i++)
            {
                // Filters all equipment once per rarity and keeps the matches in dictionary
                // enumeration order.
                var equipArray = from equipment in EquipmentDictionary.Values where equipment.Rarity == i + 1 select equipment;
                Equipments[i] = new EquipmentData[equipArray.Count()];
                Equipments[i] = equipArray.ToArray();
            }
        }
        else
        {
            // A copy placed in a later scene removes itself so the persistent instance stays the
            // only one.
            if(instance != this)
                Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Drops cached category-3 animations when this component is disabled.
    /// </summary>
    void OnDisable()
    {
        ClearUnusedUnitSprite();
    }

    /// <summary>
    /// Removes each AnimDictionary entry whose key is the name of a category-3 unit. Names with no
    /// entry are ignored by Remove, and units of other categories stay cached.
    /// </summary>
    public static void ClearUnusedUnitSprite()
    {
        foreach (var unit in UnitDictionary.Values)
        {
            if (unit.Category == 3)
            {
                AnimDictionary.Remove(unit.Name);
            }
        }
    }

    /// <summary>
    /// Picks a random cached library by turning the keys into an array and indexing it. Returns
    /// null when nothing is cached.
    /// </summary>
    public static tk2dSpriteAnimation GetRandomAnim()
    {
        if (AnimDictionary.Count > 0)
        {
            int randIndex = AzureRNG.PickRandomIndex(AnimDictionary.Count);
            string randKey = AnimDictionary.Keys.ToArray()[randIndex];
            return AnimDictionary[randKey];
        }
        
        return null;
    }

    public static void ClearAnimLib()
    {
        AnimDictionary.Clear();
    }

    /// <summary>
    /// Each row after the header maps the name in column 1 to the integer in column 0. A duplicate
    /// name makes Add throw. The text asset is unloaded afterwards.
    /// </summary>
    void LoadTargetDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - TargetDictionary") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            string[] parts = toAdd[i].Split(',');
            TargetDictionary.Add(parts[1], int.Parse(parts[0]));
        }

        Resources.UnloadAsset(gpData);
    }

    void LoadEffectDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - EffectDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            string[] parts = toAdd[i].Split(',');
            EffectDictionary.Add(parts[1], int.Parse(parts[0]));
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// Columns: 0 ID, 1 name, 2 description, 3 price, 4 effect list, 5 target name, 6 effect name.
    /// The effect list separates entries with '#' and splits each entry as name:value.
    /// </summary>
    void LoadItemDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - ItemDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            string[] parts = toAdd[i].Split(',');

            ItemData item = new ItemData();
            item.ID = int.Parse(parts[0]);
            item.Name = parts[1];
            item.Description = parts[2];
            item.Price = int.Parse(parts[3]);
            item.EffectName = parts[6];

            string[] effects = parts[4].Split('#');

            EffectData[] vdbEffect = new EffectData[effects.Length];

            for(int j = 0 ; j < effects.Length ; j++)
            {
                string[] effect = effects[j].Split(':');
                vdbEffect[j].ID = EffectDictionary[effect[0]];

                // The keywords ALL, POISON, SILENCE and STUN become 999, 1, 2 and 3. Any other
                // text is parsed as an invariant-culture float, so "2.5" gives 2.5 in any locale.
                if(effect[1].Equals("ALL"))
                {
                    vdbEffect[j].Value = 999.0f;
                }
                else if (effect[1].Equals("POISON"))
                {
                    vdbEffect[j].Value = 1.0f;
                }
                else if (effect[1].Equals("SILENCE"))
                {
                    vdbEffect[j].Value = 2.0f;
                }
                else if (effect[1].Equals("STUN"))
                {
                    vdbEffect[j].Value = 3.0f;
                }
                else
                {
                    vdbEffect[j].Value = float.Parse(effect[1], CultureInfo.InvariantCulture);
                }
                
                // Every effect of an item takes the single target in column 5, and Value2 is
                // always 0.
                vdbEffect[j].Target = TargetDictionary[parts[5]];
                vdbEffect[j].Value2 = 0f;
            }

            item.Effect = vdbEffect;

            ItemDictionary.Add(item.ID, item);
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// Columns 0–1 and 9–14 hold single values. Columns 2–8 each hold a '|'-separated list with one
    /// value per level, e.g. "100|120|150" gives HP {100,120,150}.
    /// </summary>
    void LoadUnitDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - UnitDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            string[] parts = toAdd[i].Split(',');

            UnitData unit = new UnitData();
            unit.ID = int.Parse(parts[0]);
            unit.Name = parts[1];
            unit.Type = int.Parse(parts[9]);
            unit.Skill1 = int.Parse(parts[10]);
            unit.Skill2 = int.Parse(parts[11]);
            unit.Category = int.Parse(parts[12]);
            unit.APRegen = int.Parse(parts[13]);
            unit.DeployCost = int.Parse(parts[14]);

            //HP
            string[] parseHP = parts[2].Split('|');
            int[] HP = new int[parseHP.Length];
            for (int h = 0; h < HP.Length; h++)
                HP[h] = int.Parse(parseHP[h]);
            unit.HP = HP;

            //AP
            string[] parseAP = parts[3].Split('|');
            int[] AP = new int[parseAP.Length];
            for (int a = 0; a < AP.Length; a++)
                AP[a] = int.Parse (parseAP[a]);
            unit.AP = AP;

            //DMG
            string[] parseDMG = parts[4].Split('|');
            float[] DMG = new float[parseDMG.Length];
            for (int d= 0; d < DMG.Length; d++)
                DMG[d] = float.Parse(parseDMG[d], CultureInfo.InvariantCulture);
            unit.DMG = DMG;

            //Acc
            string[] parseAcc = parts[5].Split('|');
            float[] Acc = new float[parseAcc.Length];
            for (int ac = 0; ac < Acc.Length; ac++)
                Acc[ac] = float.Parse(parseAcc[ac], CultureInfo.InvariantCulture);
            unit.Acc = Acc;

            //parseEva
            string[] parseEva = parts[6].Split('|');
            float[] Eva = new float[parseEva.Length];
            for (int e = 0; e < Eva.Length; e++)
                Eva[e] = float.Parse(parseEva[e], CultureInfo.InvariantCulture);
            unit.Eva = Eva;

            //CritRate 
            string[] parseCritRate = parts[7].Split('|');
            float[] CritRate = new float[parseCritRate.Length];
            for (int cr = 0; cr < CritRate.Length; cr++)
                CritRate[cr] = float.Parse(parseCritRate[cr], CultureInfo.InvariantCulture);
            unit.CritRate = CritRate;

            string[] parseCritDMG = parts[8].Split('|');
            float[] CritDMG = new float[parseCritDMG.Length];
            for (int cd = 0; cd < CritDMG.Length; cd++)
                CritDMG[cd] = float.Parse(parseCritDMG[cd], CultureInfo.InvariantCulture) / 100.0f - 1f ;
            unit.CritDMG = CritDMG;

            UnitDictionary.Add(unit.ID, unit);
        }

        Resources.UnloadAsset(gpData);
    }

    void LoadSkillDB()
    {
        var gpData = Resources.Load("Data/DB - SkillDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            //0 | 1 | 2 3 | 4 | 5 | 6 | 7 | 8 
            //ID,Name,Effect,Effect2,Target,AP,HP,Miss,Description

            string[] parts = toAdd[i].Split(',');
            SkillData skill = new SkillData();

            skill.ID = int.Parse(parts[0]);
            skill.Name = parts[1];
            skill.APCost = int.Parse(parts[5]);

            // A trailing '%' marks an HP cost given as a percentage; it is stripped before
            // parsing, so "20%" gives isHPPercentage true and HPCost 20.
            skill.isHPPercentage = parts[6].Contains("%");

            if(skill.isHPPercentage)
            {
                parts[6] = parts[6].Remove(parts[6].Length-1);
            }

            skill.HPCost = int.Parse(parts[6]);

            skill.CanMiss = bool.Parse(parts[7]);
            skill.Description = parts[8];

            // Throws if the target name is not in TargetDictionary; every effect of the skill gets
            // this target.
            int targetType = TargetDictionary[parts[4]];

            //Load Effect Front
            string[] parseEffect = parts[2].Split('|');
            // Builds Effects[level][slot]: '|' separates levels, '#' separates effects within a
            // level, and ':' separates name, value and value2. "A:10#B:5:2|A:15#B:6:3" gives 2
            // levels with 2 effects each.
            EffectData[][] front = new EffectData[parseEffect.Length][];

            for (int l = 0; l < parseEffect.Length; l++)
            {
                string[] parseEffectData = parseEffect[l].Split('#');

                front[l] = new EffectData[parseEffectData.Length];

                for (int j = 0; j < parseEffectData.Length; j++)
                {
                    string[] effectData = parseEffectData[j].Split(':');

                    if (EffectDictionary.ContainsKey(effectData[0]))
                    {
                       front[l][j].ID = EffectDictionary[effectData[0]];
                    }
                    else
                    {
                        // An unknown name only logs a warning, leaving that effect's ID at its
                        // default.
                        Debug.LogWarning("Skill effect front not found: " + effectData[0]);
                    }

                    if (effectData.Length > 1)
                    {
                        if (effectData[1].Equals("ALL"))
                        {
                            // Here ALL is stored as −1, unlike the 999 used for items.
                            front[l][j].Value = -1f;
                        }
                        else
                        {
                            front[l][j].Value = float.Parse(effectData[1], CultureInfo.InvariantCulture);
                        }

                        // Value2 is read only when a third field exists; with just a name, neither
                        // value is assigned.
                        if (effectData.Length > 2)
                        {
                            front[l][j].Value2 = float.Parse(effectData[2], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            front[l][j].Value2 = 0f;
                        }
                    }

                    front[l][j].Target = targetType;
                }
            }

            skill.Effects = front;

            //Load Effect Back
            string[] parseEffectBack = parts[3].Split('|');
            EffectData[][] backLine = new EffectData[parseEffectBack.Length][];

            for (int l = 0; l < parseEffectBack.Length; l++)
            {
                string[] parseEffectData = parseEffectBack[l].Split('#');

                backLine[l] = new EffectData[parseEffectData.Length];

                for (int j = 0; j < parseEffectData.Length; j++)
                {
                    string[] effectData = parseEffectData[j].Split(':');

                    if (EffectDictionary.ContainsKey(effectData[0]))
                    {
                        backLine[l][j].ID = EffectDictionary[effectData[0]];
                    } 
                    else
                    {
                        Debug.LogWarning("Skill effect back not found: " + effectData[0]);
                    }

                    if (effectData.Length > 1)
                    {
                        if (effectData[1].Equals("ALL"))
                        {
                            backLine[l][j].Value = -1f;
                        }
                        else
                        {
                            backLine[l][j].Value = float.Parse(effectData[1], CultureInfo.InvariantCulture);
                        }

                        if (effectData.Length > 2)
                        {
                            backLine[l][j].Value2 = float.Parse(effectData[2], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            backLine[l][j].Value2 = 0f;
                        }
                    }

                    backLine[l][j].Target = targetType;
                }

            }

            skill.EffectsBack = backLine;

            SkillDictionary.Add(skill.ID, skill);
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// Columns 0–16 are read in order. The three immunity flags are true only when the cell is
    /// exactly "1".
    /// </summary>
    void LoadEquipmentDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - EquipmentDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            string[] parts = toAdd[i].Split(',');
            EquipmentData eqData = new EquipmentData();

            eqData.ID = int.Parse(parts[0]);
            eqData.Name = parts[1];
            eqData.Description = parts[2];
            eqData.AtlasName = parts[3];
            eqData.Rarity = int.Parse(parts[4]);
            eqData.Damage = int.Parse(parts[5]);
            eqData.HP = int.Parse(parts[6]);
            eqData.AP = int.Parse(parts[7]);
            eqData.RegenHP = int.Parse(parts[8]);
            eqData.RegenAP = int.Parse(parts[9]);
            eqData.Evasion = float.Parse(parts[10], CultureInfo.InvariantCulture);
            eqData.Accuracy = float.Parse(parts[11], CultureInfo.InvariantCulture);
            eqData.AntiStun = parts[12].Equals("1");
            eqData.AntiPoison = parts[13].Equals("1");
            eqData.AntiSilence = parts[14].Equals("1");
            eqData.CR = float.Parse(parts[15], CultureInfo.InvariantCulture);
            eqData.CD = float.Parse(parts[16], CultureInfo.InvariantCulture);

            EquipmentDictionary.Add(eqData.ID, eqData);
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Only columns 0 and 1 are read; the other columns named in the row comment are ignored.
    /// </summary>
    void LoadRewardDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - RewardDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            //rewardId, effect, default value, value, rate
            string[] parts = toAdd[i].Split(',');
            RewardDictionary.Add(parts[1], int.Parse(parts[0]));
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// Enemy IDs and rewards are '|'-separated lists, and each reward string is parsed by the
    /// BattleReward constructor. bool.Parse accepts only true or false, case-insensitive.
    /// </summary>
    void LoadBattleQuestDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - BattleQuestDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            //stageID | stageName | enemies | 
            string[] parts = toAdd[i].Split(',');

            BattleQuestData battleQuest = new BattleQuestData();

            //Load IDs and Name
            battleQuest.ID = int.Parse(parts[0]);
            battleQuest.Name = parts[1];

            //Load Enemies
            string[] enemyIDs = parts[2].Split('|');
            battleQuest.Enemies = new int[enemyIDs.Length];

            for (int j = 0; j < enemyIDs.Length; j++)
            {
                battleQuest.Enemies[j] = int.Parse(enemyIDs[j]);
            }
            
            //Load Rewards
            string[] rewards = parts[3].Split('|');
            battleQuest.Reward = new BattleReward[rewards.Length];

            for (int j = 0; j < rewards.Length; j++)
            {
                battleQuest.Reward[j] = new BattleReward(rewards[j]);
            }

            battleQuest.Repeatable = bool.Parse(parts[4]);

            battleQuest.Region = int.Parse(parts[5]);

            QuestDictionary.Add(battleQuest.ID, battleQuest);
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// The bonus text in column 2 is parsed by the RankBonus constructor.
    /// </summary>
    void LoadRankDB()
    {
        /* load data from a csv file. */
        var gpData = Resources.Load("Data/DB - RankDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            //ID | TitleName | Bonus | RequiredEXP

            string[] parts = toAdd[i].Split(',');
            RankData rankData = new RankData();

            rankData.ID = int.Parse(parts[0]);
            rankData.TitleName = parts[1];
            rankData.Bonus = new RankBonus(parts[2]);
            rankData.RequiredEXP = int.Parse(parts[3]);

            RankDictionary.Add(rankData.ID, rankData);
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// Requirements are '-'-separated integers, so "3-7-12" gives {3,7,12}.
    /// </summary>
    void LoadFusionDB()
    {
        var gpData = Resources.Load("Data/DB - FusionDB") as TextAsset;
        string[] toAdd = gpData.text.Split('\n');

        for (int i = 1; i < toAdd.Length; i++)
        {
            string[] parts = toAdd[i].Split(',');
            FusionData fusionData = new FusionData();
            fusionData.ID = int.Parse(parts[0]);
            fusionData.cost = int.Parse(parts[1]);

            string[] requirementParts = parts[2].Split('-');
            int[] requirements = new int[requirementParts.Length];

            for(int j = 0 ; j < requirements.Length ; j++)
            {
                requirements[j] = int.Parse(requirementParts[j]);
            }

            fusionData.requirements = requirements;
            FusionDictionary.Add(fusionData.ID, fusionData);
        }

        Resources.UnloadAsset(gpData);
    }

    /// <summary>
    /// Queues the load and then the callback, and starts the runner if it is idle. Because steps
    /// run one at a time, the callback fires only after this load has finished.
    /// </summary>
    public static void LoadAnimation(string spriteName, tk2dSpriteAnimator animator, System.Action func)
    {
        instance.AddRoutine(instance.StartLoadingSprite(spriteName, animator));
        instance.AddRoutine(instance.CallFunction(func));
        instance.Run();
    }

    /// <summary>
    /// The caller's routine becomes its own queued step, so later loads wait until it has finished.
    /// </summary>
    public static void LoadAnimation(string spriteName, tk2dSpriteAnimator animator, IEnumerator func)
    {
        instance.AddRoutine(instance.StartLoadingSprite(spriteName, animator));
        instance.AddRoutine(func);
        instance.Run();
    }

    void AddRoutine(IEnumerator routine)
    {
        routines.Add(routine);
    }

    /// <summary>
    /// When a runner is already active it will reach the newly added steps, so no second runner is
    /// started.
    /// </summary>
    void Run()
    {
        if (!isRunning)
        {
            StartCoroutine(RunRoutine());
        }
    }

    /// <summary>
    /// Wraps a plain callback so it runs in its turn in the queue.
    /// </summary>
    IEnumerator CallFunction(System.Action function)
    {
        function.Invoke();
        yield break;
    }

    /// <summary>
    /// Starts the head step, waits until it completes, and only then removes it. When no coroutine
    /// handle comes back, the step is removed without waiting.
    /// </summary>
    IEnumerator RunRoutine()
    {
        isRunning = true;
        
        while (routines.Count > 0)
        {
            Coroutine routine = StartCoroutine(routines[0]);

            if (routine != null)
            {
                yield return routine;
            }

            routines.RemoveAt(0);
        }

        isRunning = false;
    }

    public static Sprite Get2DIllustration(string sName)
    {
        // Loads the asset at IllustrationAtlas/2D/<name>Atlas and returns its sprite.
        return Resources.Load<Resources2DReference>("IllustrationAtlas/2D/" + sName + "Atlas").SpriteReference;
    }

    /// <summary>
    /// Looks for the library in AnimDictionary first, then in Resources under Prefabs/Units, then
    /// in a version-1 cached bundle from streaming assets, and finally falls back to the Dummy
    /// library. The result is cached, the fallback included.
    /// </summary>
    public IEnumerator StartLoadingSprite(string spriteName, tk2dSpriteAnimator animator)
    {
        tk2dSpriteAnimation animLib = null;
        string url = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/" + spriteName + ".unity3d";
        
        if(AnimDictionary.ContainsKey(spriteName))
        {
            animLib = AnimDictionary[spriteName];
        }
        else
        {
            animLib = Resources.Load("Prefabs/Units/" + spriteName, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;

            if(animLib == null)
            {
                // Spaces are escaped so the bundle URL works for names that contain them.
                url = url.Replace(" ", "%20");

                WWW www = WWW.LoadFromCacheOrDownload(url, 1);
                yield return www;

                if (www.error == null)
                {
                    AssetBundle bundle = www.assetBundle;

                    /* FOR SPRITE ANIMATION */
                    animLib = bundle.Load(spriteName, typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;

                    // Unload(false) frees the bundle but keeps the library already loaded from it.
                    bundle.Unload(false);
                    bundle = null;
                }
                else
                {
                    animLib = Resources.Load("Prefabs/Units/Dummy", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
                }

                www.Dispose();
            }

            // Checked again because the download may yield for several frames, and Add throws on a
            // key that is already present.
            if (!AnimDictionary.ContainsKey(spriteName))
            {
                AnimDictionary.Add(spriteName, animLib);
            }
        }

        string lastClipName = string.Empty;
        bool isPlaying = false;

        // A playing animator keeps its current clip name when the library is swapped. Otherwise
        // "idle" is played and stopped at once, so an idle animator does not start animating.
        if (animator.Playing)
        {
            lastClipName = animator.CurrentClip.name;
            isPlaying = true;
        }

        animator.Library = animLib;
        animator.Play(isPlaying ? lastClipName : "idle");

        if(!isPlaying)
        {
            animator.Stop();
        }
    }

    /// <summary>
    /// Fills in the placeholders from Effects[level], with level used as a 0-based index. #1a takes
    /// the absolute Value of the first effect, #1b its Value2, and #2a and #2b the second effect's
    /// Value and Value2. A first Value of −30 turns "#1a" into "30".
    /// </summary>
    public static string DecryptSkillDescription(SkillData skill, int level)
    {
        string newDescription = skill.Description;

        if (newDescription.Contains("#1a"))
        {
            newDescription = newDescription.Replace("#1a", "" + Mathf.Abs(skill.Effects[level][0].Value));
        }

        if (newDescription.Contains("#1b"))
        {
            newDescription = newDescription.Replace("#1b", "" + skill.Effects[level][0].Value2);
        }

        if (newDescription.Contains("#2a"))
        {
            newDescription = newDescription.Replace("#2a", "" + skill.Effects[level][1].Value);
        }

        if (newDescription.Contains("#2b"))
        {
            newDescription = newDescription.Replace("#2b", "" + skill.Effects[level][1].Value2);
        }

        return newDescription;
    }

    /// <summary>
    /// For level above 0, each placeholder is compared with the same effect at level−1, and
    /// increased values are wrapped in highlight markup. Level 0 falls back to the plain text.
    /// </summary>
    public static string GetSkillDescriptionWithColor(SkillData skill, int level)
    {
        if (level > 0)
        {
            EffectData currentEffect = skill.Effects[level - 1][0];
            EffectData newEffect = skill.Effects[level][0];
            string newDescription = skill.Description;

            // The "%" form is checked first so its sign moves inside the markup: 10 then 15 gives
            // "[00FB10]15%[-]".
            if (newDescription.Contains("#1a%"))
            {
                bool isBetter = currentEffect.Value < newEffect.Value;
                newDescription = newDescription.Replace("#1a%", (isBetter ? "[00FB10]" : string.Empty) + newEffect.Value + (isBetter ? "%[-]" : "%"));
            }
            else if (newDescription.Contains("#1a"))
            {
                // The plain #1a compares and prints absolute values, matching
                // DecryptSkillDescription; #2a compares raw values.
                bool isBetter = Mathf.Abs(currentEffect.Value) < Mathf.Abs(newEffect.Value);
                newDescription = newDescription.Replace("#1a", (isBetter ? "[00FB10]" : string.Empty) + Mathf.Abs(newEffect.Value) + (isBetter ? "[-]" : string.Empty));
            }

            if (newDescription.Contains("#1b"))
            {
                bool isBetter = currentEffect.Value2 < newEffect.Value2;
                newDescription = newDescription.Replace("#1b", (isBetter ? "[00FB10]" : string.Empty) + newEffect.Value2 + (isBetter ? "[-]" : string.Empty));
            }

            if (newDescription.Contains("#2a%"))
            {
                bool isBetter = skill.Effects[level - 1][1].Value < skill.Effects[level][1].Value;
                newDescription = newDescription.Replace("#2a%", (isBetter ? "[00FB10]" : string.Empty) + skill.Effects[level][1].Value + (isBetter ? "%[-]" : "%"));
            }
            else if (newDescription.Contains("#2a"))
            {
                bool isBetter = skill.Effects[level - 1][1].Value < skill.Effects[level][1].Value;
                newDescription = newDescription.Replace("#2a", (isBetter ? "[00FB10]" : string.Empty) + skill.Effects[level][1].Value + (isBetter ? "[-]" : string.Empty));
            }

            if (newDescription.Contains("#2b"))
            {
                EffectData currentEffect2 = skill.Effects[level - 1][1];
                EffectData newEffect2 = skill.Effects[level][1];
                bool isBetter = currentEffect2.Value2 < newEffect2.Value2;
                newDescription = newDescription.Replace("#2b", (isBetter ? "[00FB10]" : string.Empty) + newEffect2.Value2 + (isBetter ? "[-]" : string.Empty));
            }

            return newDescription;
        }
        else
        {
            return DecryptSkillDescription(skill, level);
        }
    }

    void Start()
    {
    }
}
