/*
 * Scores a self-buff. It first scans the living enemies whose Range is not 2 for three values: the
 * highest accuracy among stun units above 6 AP, the lowest evasion among enemies holding more than
 * twice the user's damage in health, and the largest TotalDamage scaled by 1.3. If the user
 * already has the buff, it returns 1 unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class SkillScoreForbiddenAdrenaline
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill,int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		float maxRatio = 1.0f;
		float lowestEvaNeeded = 100.0f;
		float highestAccuracyThreat = 0.0f;
		float estimatedDmg = 0.0f;
		bool dangerAhead = false;

		InGameCharacter[] enemies = user.Enemies;
		//consider the threat of the front row stunners
		for (int i = 0; i < enemies.Length; i++) {
			// Null or dead entries are skipped before any field is read.
			if (enemies [i] == null || enemies [i].IsDead) {
				continue;
			}
			if (enemies [i].Range == 2) {
				continue;
			}
			if (ZenvonixAIConstants.UNIT_HAS_STUN.Contains (enemies [i].BaseChar.ID)) {
				if (enemies [i].AP > 6) {
					dangerAhead = true;
					float acc = enemies [i].TotalAccuracy;
					if (acc > highestAccuracyThreat) {
						highestAccuracyThreat = acc;
					}
				
				}
			}

			if (enemies [i].Health > user.TotalDamage * 2) {
				float eva = enemies [i].TotalEvasion;
				if (eva < lowestEvaNeeded) {
					lowestEvaNeeded = eva;
				}
			}

			// Example: an enemy with 100 TotalDamage gives an estimate of 130, and the largest
			// estimate is kept.
			float currTDmg = enemies [i].TotalDamage * 1.3f;
			if (currTDmg > estimatedDmg) {
				estimatedDmg = currTDmg;
			}
		}

		if (!user.HasBuff (skill.Name)) {
			// HPCost is taken as a percentage of current health, so 200 health with a cost of 25
			// leaves 150.
			float hpnow = user.Health * (100 - skill.HPCost) * 0.01f;
			bool onsetTooHigh =    hpnow > estimatedDmg && user.AP - skill.APCost >= 2;
			if (user.TotalAccuracy - lowestEvaNeeded > 90.0f) {
				maxRatio = 0.2f; 
			} else {
				maxRatio = 1.0f;
			}
			if (onsetTooHigh && user.Range == 0) {
				if (dangerAhead) {
					maxRatio *= highestAccuracyThreat - user.TotalEvasion < 60.0f ? 1.0f : 2f;
				}
			}
			// The returned value is set here: 0.2 when the user would outlast the estimated hit
			// and keep at least 2 AP after paying, otherwise 1.
			if (onsetTooHigh) {
				maxRatio =0.2f;
			} else {
				maxRatio = 1.0f;
			}

		}
	
		return maxRatio;
	}
}
