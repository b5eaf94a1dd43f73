/// <summary>
/// Damage of a skill effect, by the rule of InGameCharacter.Attack: the multiplier is a percentage
/// of the user's damage (as the heal effects are), and the target's shield plus, when it defends,
/// the fortress reduction are percentages taken off together. The result is truncated, at least 1.
/// For example 200 damage at 150 with shield 30 and reduction 20 gives 150.
/// </summary>
public static class DamageCalculator
{
	public static int CalculateDamage(float totalDamage, float multiplier, bool isDefending, float fortressReductionPercent, float shield)
	{
		float reduction = isDefending ? fortressReductionPercent : 0f;
		float dmgMultiplier = (100f - shield - reduction) / 100f;
		if (dmgMultiplier <= 0f)
			dmgMultiplier = 0f;

		int dmg = (int)(totalDamage * multiplier / 100f * dmgMultiplier);
		if (dmg <= 1)
			dmg = 1;
		return dmg;
	}
}
