using Xunit;

/// <summary>The plain rules the jobs rest on: resources, damage, rank bonuses.</summary>
public class RulesTests
{
	[Fact]
	public void ResourceRoundTripsAndComputes()
	{
		var r = Resource.Parse(new Resource(120, -5).ToString());
		Assert.Equal((120, -5), (r.gold, r.stone));
		Assert.DoesNotContain("|", r.ToString());

		var sum = new Resource(10, 20) + new Resource(5, 1) - new Resource(3, 3);
		Assert.Equal((12, 18), (sum.gold, sum.stone));
		var boosted = new Resource(15, 7) * 1.5f;
		Assert.Equal((22, 10), (boosted.gold, boosted.stone));

		Assert.True(Resource.BiggerOrEqualThan(new Resource(10, 10), new Resource(10, 10)));
		Assert.False(Resource.BiggerOrEqualThan(new Resource(10, 9), new Resource(1, 10)));
	}

	[Fact]
	public void DamageTakesShieldAndFortressOnlyWhenDefending()
	{
		Assert.Equal(300, DamageCalculator.CalculateDamage(200, 150, false, 20, 0));
		Assert.Equal(210, DamageCalculator.CalculateDamage(200, 150, false, 20, 30));
		Assert.Equal(150, DamageCalculator.CalculateDamage(200, 150, true, 20, 30));
		Assert.Equal(1, DamageCalculator.CalculateDamage(200, 150, true, 50, 60));
	}

	[Fact]
	public void RankBonusReadsAndPrintsItsText()
	{
		var bonus = new RankBonus("HP:20|DMG:5|EVA:1.5|ACC:2");
		Assert.Equal((20, 5, 1.5f, 2f), (bonus.HP, bonus.DMG, bonus.EVA, bonus.ACC));
		Assert.Equal("HP:20|DMG:5|EVA:1.5|ACC:2", bonus.ToString());
		Assert.Equal("HP:0|DMG:0|EVA:0|ACC:0", new RankBonus().ToString());
	}
}
