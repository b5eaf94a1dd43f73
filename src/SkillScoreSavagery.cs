/*
 * Returns 1 when the user already has this skill's buff. Otherwise it returns 0 when health is at
 * most three quarters of max and AP covers the skill cost plus 8 more, and 1 in any other case.
 */
using System.Collections.Generic;

public class SkillScoreSavagery
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill,int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxRatio = 1.0f;
		if (!user.HasBuff (skill.Name)) {
			bool onsetTooHigh = (float)user.Health / (float)user.MaxHealth <= 0.75f && user.AP - 8 - skill.APCost >= 0;
			maxRatio = onsetTooHigh ? 0.0f : 1.0f;
		}
		return maxRatio;
	}
}
