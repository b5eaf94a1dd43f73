/*
 * Tracks each achievement's progress and one-time claim as two ObscuredPrefs entries whose keys
 * carry the enum member's integer value, with static tables giving each member its target count,
 * reward, display name, description and icon. Report raises stored progress but never lowers it,
 * and Claim pays the reward only for a completed, unclaimed achievement and then marks it claimed.
 * Every write is saved at once and then raises Changed, so listeners can re-read state through
 * GetProgress, IsCompleted and IsClaimed. DeleteAchievements wipes both entries for every member.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Achievements kept in ObscuredPrefs: a progress value and a claimed flag each. Report() adds one
/// to the progress; Report(value) keeps the highest value reported (a wave or a rank). Progress stops
/// at the complete count. A reward's Key picks the currency: true is emeralds, false sapphires.
/// </summary>
public static class ZenvonixAchievement
{
	/// <summary>
	/// Each member's integer value is built into its pref keys (Mastery1 is 8, so its keys are
	/// acvp8 and acvc8), so inserting or reordering members attaches saved progress and claims to
	/// other achievements.
	/// </summary>
	public enum Achievement
	{
		Appreciator,
		ChampionCollector,
		DungeonConqueror,
		DungeonDominator,
		FaithfulExpertise,
		GodExpertise,
		LegendExpertise,
		UltimateExpertise,
		Mastery1,
		Mastery2,
		SkirmishChampion1,
		SkirmishChampion2,
		SkirmishChampion3,
		SkirmishChampion4,
		SkirmishHero4,
		SkirmishHero5,
		SkirmishHero6,
		TutorialMaster,
	}

	/* class variables */
	public static event Action Changed;

	/// <summary>
	/// Needs an entry for every member: GetCompleteCount, and through it Report and IsCompleted,
	/// index it directly and throw KeyNotFoundException for a missing one. ChampionCollector's
	/// target is read from DATA_HERO.Count once, when the class is first used.
	/// </summary>
	private static readonly Dictionary<Achievement, int> CompleteCount = new Dictionary<Achievement, int>()
	{
		{ Achievement.Appreciator, 1 }, { Achievement.ChampionCollector, ZenvonixConstants.DATA_HERO.Count }, { Achievement.DungeonConqueror, 10 },
		{ Achievement.DungeonDominator, 30 }, { Achievement.FaithfulExpertise, 10 }, { Achievement.GodExpertise, 1 }, { Achievement.LegendExpertise, 1 },
		{ Achievement.UltimateExpertise, 30 }, { Achievement.Mastery1, 10 }, { Achievement.Mastery2, 20 }, { Achievement.SkirmishChampion1, 1 },
		{ Achievement.SkirmishChampion2, 1 }, { Achievement.SkirmishChampion3, 1 }, { Achievement.SkirmishChampion4, 1 }, { Achievement.SkirmishHero4, 1 },
		{ Achievement.SkirmishHero5, 1 }, { Achievement.SkirmishHero6, 1 }, { Achievement.TutorialMaster, 1 }
	};

	/// <summary>
	/// Also needs every member, as Claim indexes it directly; the int is the amount Claim pays.
	/// </summary>
	public static readonly Dictionary<Achievement, KeyValuePair<bool, int>> Rewards = new Dictionary<Achievement, KeyValuePair<bool, int>>()
	{
		{ Achievement.Appreciator, new KeyValuePair<bool, int>(true, 50) },
		{ Achievement.ChampionCollector, new KeyValuePair<bool, int>(false, 30) },
		{ Achievement.DungeonConqueror, new KeyValuePair<bool, int>(true, 300) },
		{ Achievement.DungeonDominator, new KeyValuePair<bool, int>(false, 20) },
		{ Achievement.FaithfulExpertise, new KeyValuePair<bool, int>(true, 200) },
		{ Achievement.GodExpertise, new KeyValuePair<bool, int>(false, 20) },
		{ Achievement.LegendExpertise, new KeyValuePair<bool, int>(false, 10) },
		{ Achievement.UltimateExpertise, new KeyValuePair<bool, int>(false, 15) },
		{ Achievement.Mastery1, new KeyValuePair<bool, int>(true, 500) },
		{ Achievement.Mastery2, new KeyValuePair<bool, int>(false, 25) },
		{ Achievement.SkirmishChampion1, new KeyValuePair<bool, int>(true, 100) },
		{ Achievement.SkirmishChampion2, new KeyValuePair<bool, int>(true, 200) },
		{ Achievement.SkirmishChampion3, new KeyValuePair<bool, int>(true, 300) },
		{ Achievement.SkirmishChampion4, new KeyValuePair<bool, int>(true, 400) },
		{ Achievement.SkirmishHero4, new KeyValuePair<bool, int>(false, 10) },
		{ Achievement.SkirmishHero5, new KeyValuePair<bool, int>(false, 15) },
		{ Achievement.SkirmishHero6, new KeyValuePair<bool, int>(false, 20) },
		{ Achievement.TutorialMaster, new KeyValuePair<bool, int>(true, 100) },
	};

	public static readonly Dictionary<Achievement, string> AchievementName = new Dictionary<Achievement, string>()
	{
		{ Achievement.Appreciator, "appreciator" }, { Achievement.ChampionCollector, "champion collector" },
		{ Achievement.DungeonConqueror, "dungeon conqueror" }, { Achievement.DungeonDominator, "dungeon dominator" },
		{ Achievement.FaithfulExpertise, "faithful expertise" }, { Achievement.GodExpertise, "god expertise" },
		{ Achievement.LegendExpertise, "legend expertise" }, { Achievement.UltimateExpertise, "ultimate expertise" },
		{ Achievement.Mastery1, "mastery I" }, { Achievement.Mastery2, "mastery II" },
		{ Achievement.SkirmishChampion1, "skirmish champion I" }, { Achievement.SkirmishChampion2, "skirmish champion II" },
		{ Achievement.SkirmishChampion3, "skirmish champion III" }, { Achievement.SkirmishChampion4, "skirmish champion IV" },
		{ Achievement.SkirmishHero4, "skirmish hero I" }, { Achievement.SkirmishHero5, "skirmish hero II" },
		{ Achievement.SkirmishHero6, "skirmish hero III" }, { Achievement.TutorialMaster, "tutorial master" },
	};

	/// <summary>
	/// Built when the class is first used; if MAP_NAMES has no entry for one of these stages, that
	/// first use fails with a TypeInitializationException.
	/// </summary>
	public static readonly Dictionary<Achievement, string> AchievementDescription = new Dictionary<Achievement, string>()
	{
		{ Achievement.Appreciator, "Watch the credits." },
		{ Achievement.ChampionCollector, "Collect every hero." },
		{ Achievement.DungeonConqueror, "Reach wave 10 in the dungeon." },
		{ Achievement.DungeonDominator, "Reach wave 30 in the dungeon." },
		{ Achievement.FaithfulExpertise, "Fail 10 fusions." },
		{ Achievement.GodExpertise, "Own a godlike item." },
		{ Achievement.LegendExpertise, "Own a legendary item." },
		{ Achievement.UltimateExpertise, "Own 30 different items." },
		{ Achievement.Mastery1, "Reach rank 10." },
		{ Achievement.Mastery2, "Reach rank 20." },
		{ Achievement.SkirmishChampion1, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE2] + "." },
		{ Achievement.SkirmishChampion2, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE4] + "." },
		{ Achievement.SkirmishChampion3, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE9] + "." },
		{ Achievement.SkirmishChampion4, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE10] + "." },
		{ Achievement.SkirmishHero4, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE8] + "." },
		{ Achievement.SkirmishHero5, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE11] + "." },
		{ Achievement.SkirmishHero6, "Win " + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE12] + "." },
		{ Achievement.TutorialMaster, "Finish the tutorial." },
	};

	public static readonly Dictionary<Achievement, string> AchievementIcon = new Dictionary<Achievement, string>();

	/// <summary>
	/// Fills AchievementIcon with GUI_Achievement_ plus the member's name, e.g.
	/// GUI_Achievement_Mastery1, so renaming a member changes its icon name too.
	/// </summary>
	static ZenvonixAchievement()
	{
		foreach (Achievement a in Enum.GetValues(typeof(Achievement)))
		{
			AchievementIcon.Add(a, "GUI_Achievement_" + a);
		}
	}

	private static string ProgressKey(Achievement a) { return "acvp" + (int)a; }

	private static string ClaimedKey(Achievement a) { return "acvc" + (int)a; }

	public static void Report(Achievement a)
	{
		// Counts one more occurrence; once progress reaches the target, the clamp in Report(a,
		// value) makes further calls do nothing.
		Report(a, GetProgress(a) + 1);
	}

	public static void Report(Achievement a, int value)
	{
		// Clamps first, then keeps only increases. With DungeonConqueror (target 10) at 4,
		// Report(a, 25) stores 10; a later Report(a, 3) returns here without saving or raising
		// Changed.
		int progress = Math.Min(value, GetCompleteCount(a));
		if (progress <= GetProgress(a)) return;

		ObscuredPrefs.SetInt(ProgressKey(a), progress);
		// Saved at once so the value persists; Changed fires only when the stored value rose.
		ObscuredPrefs.Save();
		if (Changed != null) Changed();
	}

	public static int GetProgress(Achievement a)
	{
		// 0 when never reported or after DeleteAchievements.
		return ObscuredPrefs.GetInt(ProgressKey(a), 0);
	}

	public static int GetCompleteCount(Achievement a)
	{
		return CompleteCount[a];
	}

	public static bool IsCompleted(Achievement a)
	{
		// Compares against the current table, so if DATA_HERO grows, ChampionCollector's stored
		// progress falls short again until more is reported.
		return GetProgress(a) >= GetCompleteCount(a);
	}

	public static bool IsClaimed(Achievement a)
	{
		return ObscuredPrefs.GetBool(ClaimedKey(a), false);
	}

	/// <summary>
	/// An achievement not completed, or already claimed, gives a reward of 0.
	/// </summary>
	public static KeyValuePair<bool, int> Claim(Achievement a)
	{
		KeyValuePair<bool, int> reward = Rewards[a];
		// The zero reward keeps the currency flag, so the result can always be added to that
		// currency; a second Claim therefore pays 0.
		if (!IsCompleted(a) || IsClaimed(a)) return new KeyValuePair<bool, int>(reward.Key, 0);

		// The claimed flag is written and saved before the reward is handed back, so later Claims
		// return 0.
		ObscuredPrefs.SetBool(ClaimedKey(a), true);
		ObscuredPrefs.Save();
		if (Changed != null) Changed();
		return reward;
	}

	public static void DeleteAchievements()
	{
		// Clears both entries of every member, so progress reads 0 and each reward can be claimed
		// again after re-completion.
		foreach (Achievement a in Enum.GetValues(typeof(Achievement)))
		{
			ObscuredPrefs.DeleteKey(ProgressKey(a));
			ObscuredPrefs.DeleteKey(ClaimedKey(a));
		}
		ObscuredPrefs.Save();
		if (Changed != null) Changed();
	}
}
