/*
 * Counts living enemies whose Range is not 2 and passes 18.75 per enemy to AzureRNG.TryChance, so
 * four enemies pass 75. A true result returns 0; otherwise it returns 1.
 */
using System.Collections.Generic;

public class SkillScoreMassacre
{
	public static float CalculateSkillScore(InGameCharacter user, SkillData skill,int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		InGameCharacter[] enemies = user.Enemies;
		int aliveCount = 0;
		for (int i = 0; i < enemies.Length; i++) {
			if (enemies [i].Range != 2 && !enemies [i].IsDead) {
				aliveCount += 1;
			}
		}
		return 	AzureRNG.TryChance(75 * aliveCount * 0.25f) ? 0.0f : 1.0f;
	}
}
