/*
 * Works like the single-target damage scorer, with damage taken from effDatas[1]. A surviving
 * target also loses 15 for each point by which effDatas[0].Value exceeds its PoisonDuration,
 * before the result is divided by MaxHealth.
 */
using System.Collections.Generic;
using UnityEngine;


public class SkillScoreDamageOnePoison
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float score = 0;
        EffectData[] effDatas = skill.Effects[skillLevel];
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[1].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            score = affectedTargets[i].Health - totalDamage;
            if (score > 0)
            {
                // consider poison score on damage if not dying
                score -= (effDatas[0].Value - affectedTargets[i].PoisonDuration) * 15f;
                score++;  // so leaving 2 ai random chance to still do this attack
            }
            if (score < 0)
            {
                score = 0;
            }
            score /= affectedTargets[i].MaxHealth;
        }

        return score;
    }
}
