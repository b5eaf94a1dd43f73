/*
 * Returns 0 when at least one of two or more targets would reach 0 Health from the effDatas[0] hit
 * plus 15 for poison, and 1 otherwise, including for any single-target list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreDamageRow
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, 
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effDatas = skill.Effects[skillLevel];
        int targetsWithLowHealth = 0;
        int total = affectedTargets.Count;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[0].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                totalDamage += (int)(15f);
            }
            // A target left at exactly 0 Health counts as killed.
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
