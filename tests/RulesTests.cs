using Xunit;

/// <summary>The plain rules the jobs rest on: damage.</summary>
public class RulesTests
{
	[Fact]
	public void DamageTakesShieldAndFortressOnlyWhenDefending()
	{
		Assert.Equal(300, DamageCalculator.CalculateDamage(200, 150, false, 20, 0));
		// Changing only the last argument from 0 to 30 lowers the expected result from 300 to 210.
		Assert.Equal(210, DamageCalculator.CalculateDamage(200, 150, false, 20, 30));
		Assert.Equal(150, DamageCalculator.CalculateDamage(200, 150, true, 20, 30));
		// Larger third-from-last and last arguments still expect 1, not zero or a negative result.
		Assert.Equal(1, DamageCalculator.CalculateDamage(200, 150, true, 50, 60));
	}
}
