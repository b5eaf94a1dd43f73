/*
 * Rates an accuracy buff once three or more characters are affected. It counts those that lack
 * this buff by name, have AP of at least 4 and Health above 180, and whose TotalAccuracy is no
 * more than 70 above the highest TotalEvasion among live enemies whose Range is not 2. It returns
 * 0.2 when two or more qualify and 1 otherwise.
 */
using System;
using System.Collections.Generic;

public class SkillScoreBuffAcc
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        int affectedSize = affectedTargets.Count;
        if (affectedSize < 3)
        {
            return 1.0f;
        }
        InGameCharacter[] enemies = user.Enemies;
        float maxEva = 0;
        // find the target with the highest evasion
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].Range == 2 || enemies[i].IsDead)
            {
                continue;
            }
            float currEva = enemies[i].TotalEvasion;
            if (currEva > maxEva)
            {
                maxEva = currEva;
            }
        }
        var worthInTarget = 0;
        for (int i = 0; i < affectedSize; i++)
        {
            InGameCharacter target = affectedTargets[i];
            // if it already has offensive buff, then ignore
            if (target.HasBuff(skill.Name))
            {
                continue;
            }
            // then check if it has worth of the buff
            if (target.AP >= 4)
            {
                // Example: TotalAccuracy 90 against maxEva 30 gives 60, which passes; with no
                // eligible enemy maxEva stays 0.
                var eva = (target.TotalAccuracy - maxEva) <= 70;
                if ((target.Health > 180) && eva)
                {
                    worthInTarget++;
                }
            }
        }
        return worthInTarget >= 2 ? 0.2f : 1.0f;
    }

}
