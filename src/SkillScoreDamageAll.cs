/*
 * Estimates each target's damage with DamageCalculator, adding 15 for poisoned targets, and counts
 * the targets this would bring to 0 Health or less.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreDamageAll
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        EffectData[] effDatas = skill.Effects[skillLevel];
        int targetsWithLowHealth = 0;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[0].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());
            if (affectedTargets[i].IsPoisoned)
            {
                totalDamage += (int)(15f);
            }
            if (affectedTargets[i].Health - totalDamage <= 0)
            {
                targetsWithLowHealth++;
            }
        }
        // Example: 3 targets with 2 killable gives 0; 4 targets with 1 killable gives 0.3; 2
        // targets that are both killable fall through to 1.
        if (targetsWithLowHealth > 1 && affectedTargets.Count > 2)
        {
            return 0f;
        }
        else if (affectedTargets.Count > 3)
        {
            return 0.3f;
        }
        else
        {
            return 1f;
        }
    }
}
