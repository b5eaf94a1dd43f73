/*
 * Scores by the user's health fraction alone, casting both ints to float so that 150 of 300 gives
 * 0.5 rather than integer 0.
 */
using System.Collections.Generic;

public class SkillScoreBlindfulRam
{
    public static float CalculateSkillScore(InGameCharacter user, List<InGameCharacter> affectedTargets)
    {
        float score = (float)user.Health/(float)user.MaxHealth;
        return score;
    }
}
