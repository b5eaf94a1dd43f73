/*
 * Scores a skill use from the affected targets. Each target's estimated damage, plus 15 times the
 * first effect value, is checked against its health, and the targets that would drop to zero are
 * counted.
 */
using System.Collections.Generic;

public class SkillScoreDarkLotus
{

	public static float CalculateSkillScore(InGameCharacter user, SkillData skill,int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] Effects = skill.Effects [skillLevel];
		int killCount = 0;
		for (int i = 0; i < affectedTargets.Count; i++) {
			int dmgToDeal = DamageCalculator.CalculateDamage (user.TotalDamage, Effects [1].Value, affectedTargets [i].IsDefending, ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION [Communicator.FortressType] [Communicator.FortressLevel], affectedTargets [i].GetShield ());
			dmgToDeal += (int)(15f * Effects [0].Value);
			if (affectedTargets [i].Health - dmgToDeal <= 0) {
				killCount += 1;
			}
		}
		// Example: four targets with two kills give 0, four targets with one kill give 0.3, and
		// two targets give 1 whatever the kill count.
		if (killCount > 1 && affectedTargets.Count > 2) {
			return 0.0f;
		} else if(affectedTargets.Count > 3) {
			return 0.3f;
		}
		else{
			return 1.0f;
		}

	}
}
