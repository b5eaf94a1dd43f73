/*
 * Gives 0.15 only when the user's AP is below 6 and Health is above 200; every other case is 1.
 */
using System.Collections.Generic;

public class SkillScoreCannibal
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, 
        InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float score = 1.0f;
        if (user.AP < 6)
        {
            score = (user.Health > 200) ? 0.15f : 1f;
        }
        return score;
    }

}
