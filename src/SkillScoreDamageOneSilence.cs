/*
 * Computes the remaining health fraction after the effDatas[1] hit. If the target survives and is
 * not silenced, it subtracts 0.5 when currTarget can use Skill1 or Skill2, and 0.4 when
 * currTarget's BaseChar.ID is in UNIT_HAS_HEALING, clamping at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillScoreDamageOneSilence
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, 
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float score = 0f;
        EffectData[] effDatas = skill.Effects[skillLevel];
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            var totalDamage = DamageCalculator.CalculateDamage(user.TotalDamage, effDatas[1].Value, affectedTargets[i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[Communicator.FortressType][Communicator.FortressLevel], affectedTargets[i].GetShield());

            score = affectedTargets[i].Health - totalDamage;
            if (score < 0)
            {
                score = 0;
            }
            score /= affectedTargets[i].MaxHealth;
            // A killing blow leaves 0 and skips these reductions. Example: 0.7 with both
            // reductions drops to -0.2 and clamps to 0.
            if (score > 0 && !affectedTargets[i].IsSilenced)
            {
                if (currTarget.CanUseSkill(currTarget.Skill1) ||
                    currTarget.CanUseSkill(currTarget.Skill2))
                {
                    score -= 0.5f;
                }
                if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains(currTarget.BaseChar.ID))
                {
                    score -= 0.4f;
                }
                if (score < 0)
                {
                    score = 0;
                }
            }
        }
        return score;
    }
}
