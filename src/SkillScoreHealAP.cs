/*
 * Scores a heal that restores health as a percentage of the user's damage plus a flat amount of
 * AP. The score reflects how much of each would be used on the target, capped at its maximum.
 * Health use weighs 0.8 and AP use 0.2, and the weighted sum is subtracted from 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillScoreHealAP
{
	public static float CalculateSkillScore (InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxScore = 0;
		EffectData[] Effects = skill.Effects [skillLevel];
		for (int i = 0; i < affectedTargets.Count; i++) {
			float healthHealed = user.TotalDamage * Effects [0].Value / 100;

			float healthNeded = affectedTargets [i].Health + healthHealed;
			if (healthNeded > affectedTargets [i].MaxHealth) {
				healthNeded = affectedTargets [i].MaxHealth;
			}
			float apHealed = Effects [1].Value;
			float apNeeded = affectedTargets [i].AP + apHealed ;
			if (apNeeded > affectedTargets [i].MaxAP) {
				apNeeded = affectedTargets [i].MaxAP;
			}

			// Example: a heal of 50 on a target at 80 of 100 health uses 0.4, and 2 AP on 3 of 4
			// uses 0.5. The score is then 1 - (0.32 + 0.1) = 0.58.
			maxScore = (healthNeded - affectedTargets [i].Health) / healthHealed;
			maxScore = 0.8f * maxScore;
			float currScore = (apNeeded - affectedTargets [i].AP) / apHealed;
			currScore *= 0.2f;
			maxScore += currScore;
			maxScore = 1.0f - maxScore;
			Debug.Log ("SAJDKNASKJDNJ : " + maxScore);
			// A fully used heal scores 0, so it is lifted to 0.1.
			if (maxScore == 0) {
				maxScore = 0.1f;
			} 
		}
		return maxScore;

	}
}
