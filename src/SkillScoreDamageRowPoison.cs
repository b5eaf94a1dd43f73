/*
 * Row scorer whose damage comes from effDatas[1], with 15 times effDatas[0].Value added to every
 * target. It returns 0 when at least one of two or more targets would die and 1 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreDamageRowPoison
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effDatas = skill.Effects[skillLevel];
        int targetsWithLowHealth = 0;
        int total = affectedTargets.Count;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[1].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            // Example: a Value of 2 adds 30, so a target at 100 Health hit for 75 counts.
            totalDamage += (int)(15 * effDatas[0].Value);
            if (affectedTargets[i].Health - totalDamage <= 0)
            {
                targetsWithLowHealth++;
            }
        }
        if (targetsWithLowHealth > 0 && total > 1)
        {
            return 0f;
        }
        return 1f;
    }
}
