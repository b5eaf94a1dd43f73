/*
 * Has the same shape as the all-target damage scorer, with three differences. Damage comes from
 * effDatas[1], every target gets 15 times effDatas[0].Value added whether or not it is already
 * poisoned, and the many-target result is 0.25.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreDamageAllPoison
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effDatas = skill.Effects[skillLevel];
        int targetsWithLowHealth = 0;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[1].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            // Example: an effDatas[0].Value of 3 adds 45; the int cast truncates a fractional
            // product.
            totalDamage += (int)(15 * effDatas[0].Value);
            if (affectedTargets[i].Health - totalDamage <= 0)
            {
                targetsWithLowHealth++;
            }
        }
        if (targetsWithLowHealth > 1 && affectedTargets.Count > 2)
        {
            return 0f;
        }
        else if (affectedTargets.Count > 3)
        {
            return 0.25f;
        }
        else
        {
            return 1f;
        }
    }
}
