/*
 * Scores a multi-target attack by counting affected targets that match any of three tests. A
 * target matches if the damage estimate from the second effect value, plus 15 when the target is
 * poisoned, would bring it to zero. It also matches if it has the Forbidden Adrenaline buff, or if
 * it is a healing unit with at least 9 AP while a living enemy whose Range is not 2 has at most
 * 150 health.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class SkillScoreFrostClaw
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill,int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] Effects = skill.Effects [skillLevel];
		EffectData[] Effects2 = skill.Effects [skillLevel];
		bool firingHealThreat = false;
		InGameCharacter[] livingEnemies = user.Enemies;
		livingEnemies = livingEnemies.Where (e => e.Range != 2 && !e.IsDead && e.Health <= 150).ToArray ();
		if (livingEnemies.Length > 0) {
			firingHealThreat = true;
		}
		int killCount = 0;
		int totalCount = affectedTargets.Count;
		for (int i = 0; i < totalCount; i++) {
			InGameCharacter target = affectedTargets [i];
			int dmgToDeal = DamageCalculator.CalculateDamage (user.TotalDamage, affectedTargets [i].Range == 0 ? Effects [1].Value : Effects2 [1].Value , target.IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION [Communicator.FortressType] [Communicator.FortressLevel], target.GetShield ());
			if (target.IsPoisoned) {
				dmgToDeal += 15;
			}
			if (target.Health - dmgToDeal <= 0) {
				killCount += 1;
			} else if (target.HasBuff ("Forbidden Adrenaline")) {
				killCount += 1;
			} else if (ZenvonixAIConstants.UNIT_HAS_HEALING.Contains (target.BaseChar.ID) && target.AP >= 9 &&   firingHealThreat) {
				killCount += 1;
			}
		}

		// Example: three targets with one match return 0. One target returns 1 even if it dies, as
		// do several targets with no match.
		if (killCount > 0 && totalCount > 1) {
			return 0.0f;
		} else{
			return 1.0f;
		}
	}
}
