using System.Collections.Generic;

/// <summary>
/// The player's stat boosts bought with jewels (UpgradeBonusController). The tables are indexed by
/// level: level 0 is no boost, the last index is the max level. A level with no emerald cost is
/// paid in sapphires.
/// </summary>
public static class UpgradeBonus
{
	public enum STATS { HP, DMG, ACC, EVA }

	/* class variables */
	static readonly Dictionary<STATS, float[]> BONUS = new Dictionary<STATS, float[]>()
	{
		{ STATS.HP, new float[]{ 0, 20, 40, 60, 80, 100 } },
		{ STATS.DMG, new float[]{ 0, 5, 10, 15, 20, 25 } },
		{ STATS.ACC, new float[]{ 0, 2, 4, 6, 8, 10 } },
		{ STATS.EVA, new float[]{ 0, 2, 4, 6, 8, 10 } },
	};
	static readonly int[] EMERALD_COST = new int[]{ 0, 50, 100, 200, 0, 0 };
	static readonly int[] SAPPHIRE_COST = new int[]{ 0, 0, 0, 0, 50, 100 };

	public static float GetBonus(STATS stat, int level)
	{
		return BONUS[stat][level];
	}

	public static float GetCurrentBonus(STATS stat)
	{
		return GetBonus(stat, Data.GetUpgradeBonusLevel(stat));
	}

	public static bool CanUpgrade(STATS stat, int level)
	{
		return level < BONUS[stat].Length - 1;
	}

	public static int GetEmeraldCost(STATS stat, int level)
	{
		return EMERALD_COST[level];
	}

	public static int GetSapphireCost(STATS stat, int level)
	{
		return SAPPHIRE_COST[level];
	}
}
