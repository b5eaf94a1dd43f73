/*
 * Scores a flat heal by the part wasted above max health. A heal of 50 on a target 20 below max
 * gives 1 - 20/50 = 0.6, and a fully used heal gives 0. With no affected targets, the score stays
 * 0.
 */
using System.Collections.Generic;

public class SkillScoreHealOne
{
	public static float CalculateSkillScore (InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxScore = 0;
		EffectData[] Effects = skill.Effects [skillLevel];
		for (int i = 0; i < affectedTargets.Count; i++) {
			float healthNeeded = affectedTargets [i].Health + Effects [0].Value;
			if (healthNeeded > affectedTargets [i].MaxHealth) {
				healthNeeded = affectedTargets [i].MaxHealth;
			}
			maxScore = (healthNeeded - affectedTargets [i].Health) / Effects [0].Value;
			maxScore = 1.0f - maxScore;
		}
		return maxScore;
	}
}
