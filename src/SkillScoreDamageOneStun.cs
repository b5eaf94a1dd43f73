/*
 * Starts from the remaining health fraction after the effDatas[1] hit. When the target survives, a
 * currTarget holding the buff named "Forbidden Adrenaline" forces 0. Otherwise 0.5 is taken off if
 * currTarget.CanAttack() and 0.4 if it HasActiveBuff, never going below 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreDamageOneStun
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
            if (score > 0)
            {
                // The string must match the buff's name exactly for this check to apply.
                if (currTarget.HasBuff("Forbidden Adrenaline"))
                {
                    score = 0;
                }
                else
                {
                    // dont stun unit that has offensive effect
                    if (currTarget.CanAttack())
                    {
                        // Example: 0.7 minus 0.5 gives 0.2; with the 0.4 as well, it clamps to 0.
                        score -= 0.5f;
                    }
                    // or that has an active buffer
                    if (currTarget.HasActiveBuff())
                    {
                        score -= 0.4f;
                    }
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
