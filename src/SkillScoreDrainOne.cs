/*
 * Scores a health-draining attack by whether the user survives. It takes the largest TotalDamage
 * among living enemies whose Range is not 2, and returns 1 at once if the user's health exceeds
 * that. Otherwise it checks whether health drained from each affected target, capped at max
 * health, would lift the user above it, and grades the result by hit chance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillScoreDrainOne
{
	public static float CalculateSkillScore (InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		int highestDmgThreat = 0;
		InGameCharacter[] livingEnemies = user.Enemies;
		livingEnemies = livingEnemies.Where (e => e.Range != 2 && !e.IsDead).ToArray ();
		for (int i = 0; i < livingEnemies.Length; i++) {
			// Enemies with fewer than 2 AP add no threat.
			int dmgThreat = livingEnemies [i].AP >= 2 ? livingEnemies [i].TotalDamage : 0;
			if (dmgThreat > highestDmgThreat) {
				highestDmgThreat = dmgThreat;
			} 
		}
		float scoreToReturn = 0.0f; 
		EffectData[] Effects = skill.Effects [skillLevel];
		if (user.Health - highestDmgThreat > 0) {
			return 1.0f; 
		}
		for (int i = 0; i < affectedTargets.Count; i++) {
			int dmgToDeal = DamageCalculator.CalculateDamage (user.TotalDamage, Effects [0].Value, affectedTargets [i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION [Communicator.FortressType] [Communicator.FortressLevel], affectedTargets [i].GetShield ());
			// The drain equals the damage dealt: 40 health plus 30 dealt, with 60 max, caps at 60.
			int gainedHp = user.Health + dmgToDeal;
			if (gainedHp > user.MaxHealth) {
				gainedHp = user.MaxHealth;
			}
			// A surviving case scores 0.20 above 90 hit chance and 0.21 above 70; otherwise the
			// score stays at its earlier value, starting from 0.
			if (gainedHp - highestDmgThreat > 0) {
				float hitChance = user.ApproxHit (currTarget);
				if (hitChance > 90.0f) {
					scoreToReturn = 0.20f;
				} else if (hitChance > 70.0f) {
					scoreToReturn = 0.21f;
				}

			}
		}

		return scoreToReturn;
	}

}
