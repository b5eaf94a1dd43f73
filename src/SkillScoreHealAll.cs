/*
 * Scores a group heal by the total health it would actually restore, each target capped at its max
 * health, relative to 2.5 times one heal's amount. Negative results clamp to 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreHealAll
{
	public static float CalculateSkillScore (InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxScore = 0;
		EffectData[] Effects = skill.Effects [skillLevel];
		float healthBeforeHeal = 0.0f;
		for (int i = 0; i < affectedTargets.Count; i++) {
			float healthNeded = affectedTargets [i].Health + Effects [0].Value;
			if (healthNeded > affectedTargets [i].MaxHealth) {
				healthNeded = affectedTargets [i].MaxHealth;
			}
			healthBeforeHeal += healthNeded - affectedTargets [i].Health;
		}
		// Example: a heal of 40 restoring 40, 40 and 20 gives 1 - 100/100 = 0.
		maxScore = healthBeforeHeal / (Effects [0].Value * 2.5f);
		maxScore = 1.0f - maxScore;
		if (maxScore < 0) {
			maxScore = 0.0f;
		}
		return maxScore;

	}
}
