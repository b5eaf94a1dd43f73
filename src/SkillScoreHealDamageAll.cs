/*
 * Scores a group heal whose size is the first effect's percentage of the user's damage. It sums
 * the health the heal would restore across the affected targets, capped at max health, against 2.5
 * heals. It also counts targets that are poisoned, silenced or stunned.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillScoreHealDamageAll {
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxScore = 0;
		EffectData[] Effects = skill.Effects [skillLevel];

		float healthBeforeHeal = 0.0f;
		int debuffedUnits = 0;
		float dmgPer = Effects [0].Value/100 * user.TotalDamage;
		for (int i = 0, n = affectedTargets.Count; i < n; i++) {
			InGameCharacter current = affectedTargets [i];
			float healthNeded = current.Health + dmgPer;
			if (healthNeded > current.MaxHealth) {
				healthNeded = current.MaxHealth;
			}
			healthBeforeHeal += healthNeded - affectedTargets[i].Health;
			if (current.IsPoisoned || current.IsSilenced || current.IsStunned) {
				debuffedUnits++;
			}
		}
		// Example: a heal of 30 restoring 30, 30 and 15 gives 1 - 75/75 = 0.
		maxScore = healthBeforeHeal / (dmgPer * 2.5f);
		maxScore = 1.0f - maxScore;
		if (maxScore < 0) {
			maxScore = 0.1f;
		}
		// Three or more debuffed targets force 0.1, and so does a negative score above.
		if (debuffedUnits >= 3) {
			maxScore = 0.1f;
		}
		return maxScore;
	}
}
