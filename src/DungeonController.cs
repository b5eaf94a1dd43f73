/*
 * Tracks the current dungeon wave and derives per-wave data from it: cumulative rewards for
 * cleared waves, the field setup, and a randomized enemy lineup whose stats scale with the wave.
 * The wave starts at 1 and advances on each won battle reported through
 * InGameInputController.BattleOver. One instance is kept in a static field, set in Start and
 * cleared in OnDestroy; Instance creates a new GameObject when none exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DungeonController : MonoBehaviour {
    private static DungeonController instance;
    private ObscuredInt wave = 1;

    /// <summary>
    /// Boss waves pick their single enemy id from this list.
    /// </summary>
    private static readonly List<int> BossesID = new List<int>() {18,21,20,27};

    /// <summary>
    /// Per-wave rewards as (resource, jewel) pairs; every fifth wave gives a larger pair that
    /// includes jewels.
    /// </summary>
    public static readonly Dictionary<int, KeyValuePair<int, int>> RewardTable = new Dictionary<int, KeyValuePair<int, int>>(){
        {0, new KeyValuePair<int, int>(0,0)},
        {1, new KeyValuePair<int, int>(2,0)},
        {2, new KeyValuePair<int, int>(2,0)},
        {3, new KeyValuePair<int, int>(2,0)},
        {4, new KeyValuePair<int, int>(2,0)},
        {5, new KeyValuePair<int, int>(10,10)},
        {6, new KeyValuePair<int, int>(2,0)},
        {7, new KeyValuePair<int, int>(2,0)},
        {8, new KeyValuePair<int, int>(2,0)},
        {9, new KeyValuePair<int, int>(2,0)},
        {10, new KeyValuePair<int, int>(20,20)},
        {11, new KeyValuePair<int, int>(3,0)},
        {12, new KeyValuePair<int, int>(3,0)},
        {13, new KeyValuePair<int, int>(3,0)},
        {14, new KeyValuePair<int, int>(3,0)},
        {15, new KeyValuePair<int, int>(25,30)},
        {16, new KeyValuePair<int, int>(3,0)},
        {17, new KeyValuePair<int, int>(3,0)},
        {18, new KeyValuePair<int, int>(3,0)},
        {19, new KeyValuePair<int, int>(3,0)},
        {20, new KeyValuePair<int, int>(30,40)},
        {21, new KeyValuePair<int, int>(4,0)},
        {22, new KeyValuePair<int, int>(4,0)},
        {23, new KeyValuePair<int, int>(4,0)},
        {24, new KeyValuePair<int, int>(4,0)},
        {25, new KeyValuePair<int, int>(35,50)},
        {26, new KeyValuePair<int, int>(4,0)},
        {27, new KeyValuePair<int, int>(4,0)},
        {28, new KeyValuePair<int, int>(4,0)},
        {29, new KeyValuePair<int, int>(4,0)},
        {30, new KeyValuePair<int, int>(40,60)},
        {31, new KeyValuePair<int, int>(5,0)},
        {32, new KeyValuePair<int, int>(5,0)},
        {33, new KeyValuePair<int, int>(5,0)},
        {34, new KeyValuePair<int, int>(5,0)},
        {35, new KeyValuePair<int, int>(45,60)},
        {36, new KeyValuePair<int, int>(5,0)},
        {37, new KeyValuePair<int, int>(5,0)},
        {38, new KeyValuePair<int, int>(5,0)},
        {39, new KeyValuePair<int, int>(5,0)},
        {40, new KeyValuePair<int, int>(50,60)},
        {41, new KeyValuePair<int, int>(6,0)},
        {42, new KeyValuePair<int, int>(6,0)},
        {43, new KeyValuePair<int, int>(6,0)},
        {44, new KeyValuePair<int, int>(6,0)},
        {45, new KeyValuePair<int, int>(55,60)},
        {46, new KeyValuePair<int, int>(6,0)},
        {47, new KeyValuePair<int, int>(6,0)},
        {48, new KeyValuePair<int, int>(6,0)},
        {49, new KeyValuePair<int, int>(6,0)},
        {50, new KeyValuePair<int, int>(60,60)},
    }; 

    public static DungeonController Instance {
        get {
            if (instance == null)
            {
                GameObject go = new GameObject("_DungeonController");
                instance = go.AddComponent<DungeonController>();
            }
            return instance;
        }
    }

    public static int Wave
    {
        get
        {
            // Reads the static field directly, unlike GetEnemies, which goes through Instance.
            return (int)instance.wave;
        }
    }

    void OnDestroy()
    {
        InGameInputController.BattleOver -= HandleBattleOver;
        instance = null;
    }

    void Start()
    {
        instance = this;
        InGameInputController.BattleOver += HandleBattleOver;
    }

    void HandleBattleOver (bool win)
    {
        if(win)
        {
            wave++;
        }
    }

    public static KeyValuePair<int,int> CalculateRewards()
    {
        int resourceTotal = 0;
        int jewelTotal = 0;
        // Sums rewards for cleared waves 1 to Wave - 1. With Wave 6 that is waves 1 to 5:
        // resources 2 * 4 + 10 = 18 and jewels 10. Waves past the table give i + 10 of each on
        // multiples of five, e.g. 65 and 65 for wave 55, and 6 resources otherwise.
        for(int i = 1; i <= Wave - 1; i ++)
        {
            if(RewardTable.ContainsKey(i))
            {
                var rew = RewardTable[i];
                resourceTotal += rew.Key;
                jewelTotal += rew.Value;
            }else if(i % 5 == 0)
            {
                resourceTotal += i + 10;
                jewelTotal += i + 10;
            }else
            {
                resourceTotal += 6;
            }
        }
        return new KeyValuePair<int, int>(resourceTotal, jewelTotal);
    }

    public static List<KeyValuePair<Character, IngameHandicap>> GetEnemies()
    {
        return Instance.GenerateRandomEnemies();
    }

    public static bool RandomizeField()
    {
        // Every fifth wave is a boss wave and gets region 99, all others region 0, and weather is
        // always reset to 0.
        bool isBoss = Wave % 5 == 0;
        int terrain = isBoss ? 99 : 0;
        Communicator.CurrentRegion = terrain;
        Communicator.CurrentWeather = 0;
        return isBoss;
    }

    List<KeyValuePair<Character, IngameHandicap>> GenerateRandomEnemies()
    {
        var ret = new List<KeyValuePair<Character, IngameHandicap>>(4);
        bool isBoss = ((int)wave % 5) == 0;
        int enemyCount = isBoss ? 1 :  4;

        // Always returns six slots: the first one (boss) or four entries hold enemies and the rest
        // are null pairs.
        for (int i = 0; i < 6; i++) {
            if (i >= enemyCount)
            {
                ret.Add(new KeyValuePair<Character, IngameHandicap>(null, null)); //Empty
                continue;
            }

            int id = 1;
            if (isBoss)
            {
                id = BossesID[AzureRNG.PickRandomIndex(BossesID.Count)];
            }else if ((int)wave == 1)
            {
                id = AzureRNG.FlipCoin() ?  
                    (1 + AzureRNG.PickRandomIndex(4)) :
                    AzureRNG.FlipCoin() ? 17 : 19;
            }else if((int)wave < 10) {
                id = 1 + AzureRNG.PickRandomIndex(4);
            }else if((((int)wave - 1) % 15) == 0)
            {
                id = AzureRNG.FlipCoin() ? (1 + AzureRNG.PickRandomIndex(8)) :
                    AzureRNG.FlipCoin() ? 17 : 19;
            }else
            {
                id = 1 + AzureRNG.PickRandomIndex(8);
            }

            int physique = isBoss ? 1 : 3;
            int mana = isBoss ? 1 : 3;

            var characterInfo = new Character(id, physique, mana, mana);
            // Stats scale linearly with the wave from boss or regular bases; for a regular enemy
            // on wave 11, hp is 0.65 + 0.10 = 0.75, attack 0.7 + 0.30 = 1.0 and magic 0.8.
            float hpMod = (isBoss ? 1.0f : 0.65f) + ((int)wave - 1)*0.01f;
            float manaMod = 1.0f;
            float atkMod = (isBoss ? 1.0f : 0.7f) + ((int)wave - 1) * 0.03f;
            // The conditional covers the whole regular branch, so bosses keep defence 1.0. Regular
            // enemies get 0.75 on wave 1, and from wave 2 any value above 0.75, such as 0.758, is
            // replaced by 0.88.
            float defMod = isBoss ? 1.0f : 0.75f + ((int)wave - 1) * 0.008f;
            if(!isBoss && defMod > 0.75f)
            {
                defMod = 0.88f;
            }
            //Other modifiers
            float magMod = (isBoss ? 1.0f : 0.7f) + ((int)wave - 1) * 0.01f;
            float buffMod = 1.0f;
            float debuffMod = 1.0f;

            var ingameHandicap = new IngameHandicap(hpMod, manaMod, atkMod, defMod, magMod, buffMod, debuffMod);
            ret.Add(new KeyValuePair<Character, IngameHandicap>(characterInfo, ingameHandicap)); 

        }
        return ret;
    }
}
