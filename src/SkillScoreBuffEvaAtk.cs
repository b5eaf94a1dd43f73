/*
 * Once three or more characters are affected, only the user is examined: 0.2 when the user lacks
 * this buff, keeps at least 4 AP after paying skill.APCost, and has Health of 180 or more, else 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillScoreBuffEvaAtk
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        if (affectedTargets.Count < 3)
        {
            return 1.0f;
        }
        float score = 1.0f;
        // if already buffed, then don't cast
        if (!user.HasBuff(skill.Name) && (user.AP - skill.APCost) >= 4)
        {
            score = (user.Health < 180) ? 1.0f : 0.2f; // kinda worthless here
        }
        return score;
    }

}
