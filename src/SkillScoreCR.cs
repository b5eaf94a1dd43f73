/*
 * Counts affected characters that lack this buff, have AP of at least 4 and Health of at least
 * 180, and whose TotalCR plus the skill's bonus reaches 40. With three or more affected, it
 * returns 0.2 for two or more such characters, else 1.
 */
using System.Collections.Generic;

public class SkillScoreCR
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        int affectedSize = affectedTargets.Count;
        if (affectedSize < 3)
        {
            return 1.0f;
        }
        affectedSize = 0;
        for (int i = 0; i < affectedTargets.Count; i++)
        {
            InGameCharacter target = affectedTargets[i];
            // if it already has offensive buff, then ignore
            if (target.HasBuff(skill.Name))
            {
                continue;
            }
            if (target.AP >= 4)
            {
                // check if this pushes target into one hit kill range
                if (target.TotalCR + skill.Effects[0][0].Value < 40)
                {
                    continue;
                }
                if (target.Health >= 180)
                {
                    affectedSize++;
                }
            }
        }
        return affectedSize > 1 ? 0.2f : 1.0f;
    }

}
