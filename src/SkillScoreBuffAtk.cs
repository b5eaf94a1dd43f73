using System.Collections.Generic;

/// <summary>
/// Scores an attack buff by how many allies lack an offensive buff and could still use one.
/// </summary>
public class SkillScoreBuffAtk
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        int affectedSize = affectedTargets.Count;
        // Below three affected targets the buff is never favoured.
        if (affectedSize < 3)
        {
            return 1.0f;
        }

        affectedSize = 0;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            InGameCharacter target = affectedTargets[i];
            // if it already has offensive buff, then ignore
            if (target.HasOffensiveBuff())
            {
                continue;
            }
            // then check if it has worth of the buff
            if ((target.AP >= 4) && (target.Health >= 180))
            {
                affectedSize++;
            }
        }
        // It needs two or more qualifying allies, for example two allies each with AP 4 and health
        // 180.
        return affectedSize > 1 ? 0.2f : 1.0f;
    }

}
