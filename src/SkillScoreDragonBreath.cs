/*
 * The score is the user's health fraction, so 60 of 200 health gives 0.3. It is forced to 0 while
 * the user has the Killer Instinct buff.
 */
using System.Collections.Generic;

public class SkillScoreDragonBreath
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxRatio = (float)user.Health / (float)user.MaxHealth;
		if (user.HasBuff("Killer Instinct")) {
			maxRatio = 0.0f;
		}
		return maxRatio;
	}
}
