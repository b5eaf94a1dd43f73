/*
 * Scores an AP-reducing skill by counting affected targets that can afford one of their skills now
 * but not after the loss. More than one such target gives 0.1, exactly one gives a coin flip
 * between 0.1 and 1, and none gives 1.
 */
using System.Collections.Generic;

public class SkillScoreMinAPRow
{

	public static float CalculateSkillScore(InGameCharacter user, SkillData skill,int skillLevel, InGameCharacter currTarget, List<InGameCharacter> affectedTargets)
	{
		EffectData[] Effects = skill.Effects [skillLevel];
		int lethalState = 0;
		int target = affectedTargets.Count;
		// The first effect value is negated before it is subtracted, so a value of -3 removes 3
		// AP.
		int val = (int)-Effects [0].Value;
		for (int i = 0; i < target; i++) {
			int remainingAP = affectedTargets [i].AP;
			if (CanSkill (affectedTargets [i], remainingAP)) {
				int afterAttack = remainingAP - val;
				// AP after the loss is floored at 0.
				if (afterAttack < 0) {
					afterAttack = 0;
				}
				if (!CanSkill (affectedTargets [i], afterAttack)) {
					lethalState += 1;
				}
			}
		}
		if (lethalState > 1) {
			return 0.1f;
		} else if (lethalState == 1) {
			return AzureRNG.FlipCoin () ? 0.1f : 1.0f;
		} else {
			return 1.0f;
		}
	}

	/// <summary>
	/// True when remaining AP covers at least one of the two skill costs. A slot of 0 or less
	/// counts as usable, so a target with no skills always passes.
	/// </summary>
	static bool CanSkill(InGameCharacter target, int remainingAP) {
		bool skill1Able = true, skill2Able = true;
		int val = 0;
		if (target.Skill1 > 0) {
			val = ZenvonixData.SkillDictionary [target.Skill1].APCost;
			skill1Able = remainingAP >= val;
		}
		if (target.Skill2 > 0) {
			val = ZenvonixData.SkillDictionary [target.Skill2].APCost;
			skill2Able = remainingAP >= val;
		}
		return skill1Able || skill2Able;
	}
}
