/*
 * Works out the resources and crowns earned from a battle. Every overload sums kill rewards for
 * allies at half value and enemies at a quarter value. If the player did not retreat, it adds the
 * fortress reward, full on a win and halved on a loss. The overloads differ only in where the
 * units and the fortress type and level come from.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleRewardCalculator {

    private const float allyMultiplier = 0.5f;
    private const float enemyMultiplier = 0.25f;
    private const float winMultiplier = 1;
    private const float loseMultiplier = 0.5f;

    /// <summary>
    /// Crowns by outcome: win 2, win after retreat 1, loss 1, loss after retreat 0.
    /// </summary>
    private const int winCrown = 2;
    private const int winCrownRetreat = 1;
    private const int loseCrown = 1;
    private const int loseCrownRetreat = 0;

    public static BattleReward CalculateRewards(InGameCharacter[] allies, InGameCharacter[] enemies, bool win, bool retreat) {
        BattleReward reward = new BattleReward();

        reward.ResourceReward += KillRewards(allies, allyMultiplier);
        reward.ResourceReward += KillRewards(enemies, enemyMultiplier);
        if (!retreat) {
            // Fortress type and level come from the Communicator's current battle state, not from
            // a parameter.
            Resource fortressReward = ZenvonixConstants.KILL_FORTRESS_REWARD[Communicator.FortressType][Communicator.FortressLevel];
            reward.ResourceReward += fortressReward * (win ? winMultiplier : loseMultiplier);
        }

        // Example: a loss without retreat takes the outer false branch and then the inner false
        // branch, giving loseCrown, which is 1.
        reward.Crown += (retreat ? (win ? winCrownRetreat : loseCrownRetreat) : (win ? winCrown : loseCrown));
        return reward;
    }

    public static BattleReward CalculateRewards(Character[] allies, Character[] enemies, bool win, bool retreat) {
        BattleReward reward = new BattleReward();

        reward.ResourceReward += KillRewards(allies, allyMultiplier);
        reward.ResourceReward += KillRewards(enemies, enemyMultiplier);
        if (!retreat) {
            Resource fortressReward = ZenvonixConstants.KILL_FORTRESS_REWARD[Communicator.FortressType][Communicator.FortressLevel];
            reward.ResourceReward += fortressReward * (win ? winMultiplier : loseMultiplier);
        }

        reward.Crown += (retreat ? (win ? winCrownRetreat : loseCrownRetreat) : (win ? winCrown : loseCrown));
        return reward;
    }

    /// <summary>
    /// Takes the fortress and the killed units explicitly, so every unit in each list counts as
    /// killed.
    /// </summary>
    public static BattleReward CalculateRewards(Fortress fort, List<Character> killedAllies, List<Character> killedEnemies, bool win, bool retreat) {
        BattleReward reward = new BattleReward();

        reward.ResourceReward += KillRewards(killedAllies, allyMultiplier);
        reward.ResourceReward += KillRewards(killedEnemies, enemyMultiplier);
        if (!retreat) {
            // Example: a win with no retreat adds the table value for this fortress type and level
            // times 1.
            Resource fortressReward = ZenvonixConstants.KILL_FORTRESS_REWARD[fort.type][fort.Level];
            reward.ResourceReward += fortressReward * (win ? winMultiplier : loseMultiplier);
        }

        reward.Crown += (retreat ? (win ? winCrownRetreat : loseCrownRetreat) : (win ? winCrown : loseCrown));
        return reward;
    }

    /// <summary>
    /// Skips null entries in the array; every non-null unit counts as killed.
    /// </summary>
    private static Resource KillRewards(Character[] units, float multiplier) {
        Resource reward = new Resource();
        for (int i = 0; i < units.Length; i++) {
            if (units[i] != null) {
                Character c = units[i];
                // Heroes pay by level from KILL_HERO_REWARD, and other units pay their unit cost
                // by ID. Example: an allied non-hero adds UNIT_COST[ID] × 0.5.
                if (c.IsHero) {
                    reward += ZenvonixConstants.KILL_HERO_REWARD[c.Level] * multiplier;
                } else {
                    reward += ZenvonixConstants.UNIT_COST[c.ID] * multiplier;
                }
            }
        }

        return reward;
    }

    private static Resource KillRewards(InGameCharacter[] units, float multiplier) {
        Resource reward = new Resource();
        for (int i = 0; i < units.Length; i++) {
                // Only units that exist and are dead count toward the reward.
                if (units[i].IsExist && units[i].IsDead) {
                Character c = units[i].BaseChar;
                if (c.IsHero) {
                    reward += ZenvonixConstants.KILL_HERO_REWARD[c.Level] * multiplier;
                } else {
                    reward += ZenvonixConstants.UNIT_COST[c.ID] * multiplier;
                }
            }
        }

        return reward;
    }

    private static Resource KillRewards(List<Character> killedUnits, float multiplier) {
        Resource reward = new Resource();
        for (int i = 0; i < killedUnits.Count; i++) {
            Character c = killedUnits[i];
                if (c.IsHero) {
                    reward += ZenvonixConstants.KILL_HERO_REWARD[c.Level] * multiplier;
                } else {
                    reward += ZenvonixConstants.UNIT_COST[c.ID] * multiplier;
                }
        }

        return reward;
    }
}
