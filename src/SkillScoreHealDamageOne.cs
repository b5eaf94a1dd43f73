/*
 * Scores a heal worth the first effect's percentage of the user's damage by the share the target
 * could not use. A heal of 40 on a target 10 below max gives 1 - 10/40 = 0.75. A fully used heal's
 * 0 becomes 0.1.
 */
using System.Collections.Generic;
using UnityEngine;
public class SkillScoreHealDamageOne {
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxScore = 0;
		EffectData[] Effects = skill.Effects [skillLevel];
		for (int i = 0; i < affectedTargets.Count; i++) {
			float dmgPer = user.TotalDamage * Effects [0].Value / 100;
			float healthNeeded = affectedTargets [i].Health + dmgPer;
			if (healthNeeded > affectedTargets [i].MaxHealth) {
				healthNeeded = affectedTargets [i].MaxHealth;
			}
			maxScore = (healthNeeded - affectedTargets[i].Health) / dmgPer;
			maxScore = 1.0f - maxScore;
			if (maxScore == 0) {
				maxScore = 0.1f;
			} 
		}
		return maxScore;
	}
}
