/*
 * Returns 0.15 when the user does not yet have this buff and at least one enemy entry that is
 * non-null, alive and not Range 2 holds an offensive buff. It returns 1 otherwise, including
 * whenever the user already has the buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SkillScoreBuffShield
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float score = 1.0f;
        if (!user.HasBuff(skill.Name))
        {
            bool enemyHasBuff = false;
            for (int i = 0; i < user.Enemies.Length; i++)
            {
                if (user.Enemies[i] == null)
                {
                    continue;
                }
                if (user.Enemies[i].IsDead)
                {
                    continue;
                }
                if (user.Enemies[i].Range == 2)
                {
                    continue;
                }
                if (user.Enemies[i].HasOffensiveBuff())
                {
                    enemyHasBuff = true;
                    // The first such enemy settles the result, so the scan stops there.
                    break;
                }
            }
            score = enemyHasBuff ? 0.15f : 1.0f;
        }

        return score;
    }

}
