/*
 * Returns 1 while the user's health is above three quarters of max health; at or below that, a
 * coin flip picks 0 or 1.
 */
using System.Collections.Generic;

public class SkillScoreDeadlySweep
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxRatio = 1.0f;
		if ((float)user.Health / (float)user.MaxHealth <= 0.75f) {
			maxRatio = AzureRNG.FlipCoin() ? 0.0f : 1.0f;
		}
		return maxRatio;
	}
}
