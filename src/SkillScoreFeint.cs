/*
 * Scores a multi-target attack by counting affected targets that match any of three tests. A
 * target matches if the damage estimate (third effect plus 15 times the second) would bring it to
 * zero, if it has the Forbidden Adrenaline buff, or if it is a healing unit with at least 9 AP
 * while the heal threat holds. Any match among two or more targets returns 0; otherwise it returns
 * 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillScoreFeint
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill, int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] Effects = skill.Effects [skillLevel];
		bool firingHealThreat = false;
		InGameCharacter[] livingEnemies = user.Enemies;
		// The heal threat holds when any living enemy whose Range is not 2 has 150 health or less.
		livingEnemies = livingEnemies.Where (e => e.Range != 2 && !e.IsDead && e.Health <= 150).ToArray ();
		if (livingEnemies.Length > 0) {
			firingHealThreat = true;
		}


		int killCount = 0;
		int totalCount = affectedTargets.Count;

		for (int i = 0; i < affectedTargets.Count; i++) {
			int dmgToDeal = DamageCalculator.CalculateDamage (user.TotalDamage, Effects [2].Value, affectedTargets [i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION [Communicator.FortressType] [Communicator.FortressLevel], affectedTargets [i].GetShield ());
			dmgToDeal += (int)(15f * Effects [1].Value);
			if (affectedTargets [i].Health - dmgToDeal <= 0) {
				killCount += 1;
			} else if (affectedTargets [i].HasBuff ("Forbidden Adrenaline")) {
				killCount += 1;
			} else if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains (affectedTargets[i].BaseChar.ID) && affectedTargets [i].AP >= 9 && firingHealThreat ) {
				killCount += 1;
			}
		}

		// A single target, or none, always yields 1, even when it would die.
		if (killCount > 0 && totalCount > 1) {
			return 0.0f;
		} else{
			return 1.0f;
		}

	}
}
