/*
 * Returns the fraction of MaxHealth a target would keep after the estimated hit (plus 15 if
 * poisoned), floored at 0, so a kill scores 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreDamageOne
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float score = 0;
        EffectData[] effDatas = skill.Effects[skillLevel];
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[0].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                totalDamage += (int)(15f);
            }
            // Each pass overwrites score, so with several targets the last one decides, and an
            // empty list returns 0.
            score = affectedTargets[i].Health - totalDamage;
            if (score < 0)
            {
                score = 0;
            }
            // Example: Health 200, damage 80 and MaxHealth 300 give 120 / 300 = 0.4.
            score /= affectedTargets[i].MaxHealth;
        }
        return score;
    }
}
