/*
 * Returns 0 or 1 at random. The TryChance argument is 10 plus the missing health percentage, so 60
 * of 100 health gives 50 and 0 health gives 110.
 */
using System.Collections.Generic;

public class SkillScoreDamage3Random
{
    public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel,
            InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
    {
        float healthRatio = (float)user.Health / (float)user.MaxHealth;
        return (AzureRNG.TryChance(10 + (1 - healthRatio) * 100f)) ? 0f : 1f;
    }
}
