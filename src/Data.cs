/*
 * Keeps the game's persistent state (currencies, progress, unlocks, one-time flags, serialized
 * battle and campaign snapshots) in ObscuredPrefs through static load/save pairs that each own one
 * key or a key looked up in ZenvonixConstants. Save() recomputes a hash over a fixed set of values
 * (see GetHash), stores it and calls AzureMagic.CreateMagicFiles before flushing; CanLoad later
 * compares the stored hash with a fresh one. Setters whose values feed that hash go through
 * Save(); most flag setters flush directly with ObscuredPrefs.Save because their keys are not
 * hashed. For stages, heroes and units, having a key at all means unlocked, and the stored value
 * carries a second piece of data.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Data
{
	public Data ()
	{
	}
	
	/// <summary>
	/// Calls ObscuredPrefs.Save directly, so the stored hash is not recomputed; upgrade levels are
	/// not among the values GetHash reads.
	/// </summary>
	public static void SaveUpgradeBonus(UpgradeBonus.STATS stat, int level)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_UPGRADE_BONUS[stat], level);
		ObscuredPrefs.Save();
	}
	
	public static int GetUpgradeBonusLevel(UpgradeBonus.STATS stat)
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_UPGRADE_BONUS[stat], 0);
	}
	
	public static void SaveSoundSetting(bool muted)
	{
		ObscuredPrefs.SetBool("shabe", muted);
		Save();
	}
	
	/// <summary>
	/// Defaults to false (not muted) when the key has never been written.
	/// </summary>
	public static bool LoadSoundSetting()
	{
		if (ObscuredPrefs.HasKey("shabe"))
		{
			return ObscuredPrefs.GetBool("shabe");
		}
		return false;
	}
	
	public static int LoadEmerald()
	{
		if (ObscuredPrefs.HasKey("hello"))
		{
			return ObscuredPrefs.GetInt("hello");
		}
		return 0;
	}
	
	/// <summary>
	/// Goes through Save() rather than ObscuredPrefs.Save because emerald is part of the hash; a
	/// direct flush would leave the stored hash stale and CanLoad would log a modification.
	/// </summary>
	public static void SaveEmerald(int jewel)
	{	
		ObscuredPrefs.SetInt("hello", jewel);
		Save();
	}
	
	public static int LoadSapphire()
	{
		if (ObscuredPrefs.HasKey("yo"))
		{
			return ObscuredPrefs.GetInt("yo");
		}
		return 0;
	}
	
	public static void SaveSapphire(int jewel)
	{	
		ObscuredPrefs.SetInt("yo", jewel);
		Save();
	}
	
	public static void SaveLevelup()
	{
		ObscuredPrefs.SetBool("kamdbon", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadLevelup()
	{
		return ObscuredPrefs.GetBool("kamdbon", false);
	}
	
	public static int LoadMedal()
	{
		if (ObscuredPrefs.HasKey("vvv"))
		{
			return ObscuredPrefs.GetInt("vvv");
		}
		return 0;
	}
	
	public static void SaveMedal(int medal)
	{	
		ObscuredPrefs.SetInt("vvv", medal);
		Save();
	}
	
	/// <summary>
	/// One-way flag: ShouldRate is true until this runs, then false for good, since nothing shown
	/// writes true back.
	/// </summary>
	public static void SaveRate()
	{
		ObscuredPrefs.SetBool("ratus", false);
		ObscuredPrefs.Save();
	}
	
	public static bool ShouldRate()
	{
		return ObscuredPrefs.GetBool("ratus", true);
	}
	
	public static void SaveLike()
	{
		ObscuredPrefs.SetBool("fbiklue", false);
		ObscuredPrefs.Save();
	}
	
	public static bool ShouldLike()
	{
		return ObscuredPrefs.GetBool("fbiklue", true);
	}
	
	/// <summary>
	/// Besides setting the tutorial flag, it reports the tutorial achievement, raises the
	/// new-fusion flag read by LoadNewFusion and logs one analytics event.
	/// </summary>
	public static void FinishTutorial()
	{
		ObscuredPrefs.SetBool("tutuf", true);
		ObscuredPrefs.Save();
		ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.TutorialMaster);
		
		SaveNewFusion();
		AzureGoogleAnalytics.Instance.ga.LogEvent("Progress", "Tutorial", "Tutorial Finished", 1);
	}

	/// <summary>
	/// Runs two independent passes that compare stored victory counts with requirements. Stages or
	/// units that are already unlocked are skipped. For units this matters: UnlockUnit resets the
	/// "shown" flag, so unlocking the same unit again would show it again. Units are checked
	/// against victory counts rather than against stages unlocked in the first pass, so the order
	/// of the passes does not change the result.
	/// </summary>
	public static void TryUnlock()
	{
		foreach (KeyValuePair<ZenvonixConstants.STAGES, ZenvonixConstants.MapRequirement> pair in ZenvonixConstants.MAP_UNLOCK_REQUIREMENT)
		{
			if (IsStageUnlocked(pair.Key))
			{
				continue;
			}
			if (GetVictoryCount(pair.Value.stage) >= pair.Value.victoryCount)
			{
				UnlockStage(pair.Key);
			}
		}
		foreach (KeyValuePair<int, string> pair in ZenvonixConstants.DATA_UNLOCKED_UNIT)
		{
			int unitID = pair.Key;
			if (IsUnitUnlocked(unitID))
			{
				continue;
			}
			// Expects UNIT_UNLOCK_REQUIREMENT to hold an entry for every unit id in
			// DATA_UNLOCKED_UNIT.
			ZenvonixConstants.MapRequirement req = ZenvonixConstants.UNIT_UNLOCK_REQUIREMENT[unitID];
			if (GetVictoryCount(req.stage) >= req.victoryCount)
			{
				UnlockUnit(unitID);
			}
		}
	}
	
	public static bool IsFinishedTutorial()
	{
		return ObscuredPrefs.GetBool("tutuf", false);
	}
	
	/// <summary>
	/// The leprechaun string feeds the hash, so passing save=false leaves the stored hash stale
	/// until some later call runs Save().
	/// </summary>
	public static void SaveLeprechaun(string data, bool save)
	{
		ObscuredPrefs.SetString("luer", data);
		if (save)
		{
			Save();
		}
	}
	
	public static string LoadLeprechaun()
	{
		return ObscuredPrefs.GetString("luer", string.Empty);
	}
	
	/// <summary>
	/// Written with DateTime.ToString and read back with DateTime.Parse, so both sides use the
	/// current culture's default format.
	/// </summary>
	public static void SaveTime(System.DateTime time)
	{
		string str = time.ToString();
		ObscuredPrefs.SetString("timas", str);
		ObscuredPrefs.Save();
	}
	
	public static System.DateTime LoadTime()
	{
		string timeStr = ObscuredPrefs.GetString("timas", string.Empty);
		if (timeStr == string.Empty)
		{
			// With no stored time, the result is 20 seconds before now, in UTC.
			return System.DateTime.UtcNow.AddSeconds(-20); 
		}
		return System.DateTime.Parse(timeStr);
	}
	
	public static void SaveLeprechaunInfo()
	{
		ObscuredPrefs.SetBool("luein", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadLeprechaunInfo()
	{
		return ObscuredPrefs.GetBool("luein", false);
	}
	
	public static void SaveLevelUpInfo()
	{
		ObscuredPrefs.SetBool("luplup", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadLevelUpInfo()
	{
		return ObscuredPrefs.GetBool("luplup", false);
	}

	public static void SaveStronghold()
	{
		ObscuredPrefs.SetBool("diablooo", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadStronghold()
	{
		return ObscuredPrefs.GetBool("diablooo", false);
	}

	public static void SaveDuelist()
	{
		ObscuredPrefs.SetBool("ddkamska", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadDuelist()
	{
		return ObscuredPrefs.GetBool("ddkamska", false);
	}

	public static void SavePopupStage(ZenvonixConstants.STAGES stage)
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_POPUP_STAGE[stage], true);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Stages without an entry in DATA_POPUP_STAGE never show a popup; the others show it until
	/// SavePopupStage sets their flag.
	/// </summary>
	public static bool ShouldShowPopupStage(ZenvonixConstants.STAGES stage)
	{
		if (!ZenvonixConstants.DATA_POPUP_STAGE.ContainsKey(stage))
		{
			return false;
		}
		return !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_POPUP_STAGE[stage], false);
	}

	public static bool ShouldShowDungeonInfo()
	{
		return ObscuredPrefs.GetBool("dundund", true);
	}
	
	public static void SaveDungeonInfo()
	{
		ObscuredPrefs.SetBool("dundund", false);
		ObscuredPrefs.Save();
	}
	
	public static bool ShouldShowDungeonUnlocked()
	{
		return ObscuredPrefs.GetBool("dloloca", true);
	}
	
	public static void SaveDungeonUnlocked()
	{
		ObscuredPrefs.SetBool("dloloca", false);
		ObscuredPrefs.Save();
	}
	
	public static int LoadEXP()
	{
		return ObscuredPrefs.GetInt("pug", 0);
	}
	
	public static void SaveEXP(int EXP)
	{	
		ObscuredPrefs.SetInt("pug", EXP);
		Save();
	}
	
	/// <summary>
	/// New players start with 5 when nothing is stored.
	/// </summary>
	public static int LoadAP()
	{
		if (ObscuredPrefs.HasKey("what"))
		{
			return ObscuredPrefs.GetInt("what");
		}
		return 5;
	}
	
	public static void SaveAP(int ap)
	{
		ObscuredPrefs.SetInt("what", ap);
		Save();
	}
	
	/// <summary>
	/// Index 0 selects one key, and any other index selects the second, so only two campaign hero
	/// slots exist.
	/// </summary>
	public static void SaveCampaignHero(int index, int heroID)
	{
		ObscuredPrefs.SetInt( index == 0 ? "you" : "trying", heroID);
		Save();
	}
	
	public static int GetCampaignHero(int index)
	{
		if (ObscuredPrefs.HasKey( index == 0 ? "you" : "trying"))
		{
			return ObscuredPrefs.GetInt( index == 0 ? "you" : "trying");
		}
		return 0;
	}
	
	/// <summary>
	/// A null argument leaves that side's earlier stored reward in place rather than clearing it;
	/// use DeleteBattleRewards to clear both.
	/// </summary>
	public static void SaveBattleRewards(BattleReward playerReward, BattleReward enemyReward)
	{
		if (playerReward != null)
		{
			ObscuredPrefs.SetString("herder", playerReward.ToString());
		}
		if (enemyReward != null)
		{
			ObscuredPrefs.SetString("shibainu", enemyReward.ToString());
		}
		Save();
	}
	
	public static void DeleteBattleRewards()
	{
		ObscuredPrefs.DeleteKey("herder");
		ObscuredPrefs.DeleteKey("shibainu");
		Save();
	}
	
	public static BattleReward LoadBattleRewardAttacker()
	{
		if (ObscuredPrefs.HasKey("herder"))
		{
			return BattleReward.Parse(ObscuredPrefs.GetString("herder"));
		}
		return null;
	}
	
	public static BattleReward LoadBattleRewardDefender()
	{
		if (ObscuredPrefs.HasKey("shibainu"))
		{
			return BattleReward.Parse(ObscuredPrefs.GetString("shibainu"));
		}
		return null;
	}
	
	/// <summary>
	/// Order matters: UnlockHero writes equipment 0, so SaveHeroEquipment(12, 4) has to follow it.
	/// UnlockStage(TUTORIAL) does not flush by itself (see UnlockStage), so the final Save()
	/// commits it.
	/// </summary>
	public static void SetDefault()
	{
		UnlockHero(9);
		UnlockHero(12);
		SaveHeroEquipment(12, 4);
		UnlockStage(ZenvonixConstants.STAGES.TUTORIAL);
		Save();
	}
	
	/// <summary>
	/// Uses the same key as the hero's unlock state, so saving equipment for a locked hero also
	/// unlocks that hero.
	/// </summary>
	public static void SaveHeroEquipment(int heroID, int eqID)
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_HERO[heroID], eqID);
		Save();
	}
	
	public static int LoadHeroEquipment(int heroID)
	{
		if (ObscuredPrefs.HasKey(ZenvonixConstants.DATA_HERO[heroID]))
		{
			return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_HERO[heroID]);
		}
		return 0;
	}
	
	/// <summary>
	/// Each record is followed by "\n", so a record's ToString must not contain a newline or
	/// loading will split it.
	/// </summary>
	public static void SaveEquipments(Dictionary<int, Equipment> eq)
	{
		string data = string.Empty;
		foreach (KeyValuePair<int, Equipment> e in eq)
		{
			data += e.Value.ToString() + "\n";
		}
		ObscuredPrefs.SetString("are", data);
		Save();
	}
	
	public static Dictionary<int, Equipment> LoadEquipments()
	{
		Dictionary<int, Equipment> eq = new Dictionary<int, Equipment>();
		if (ObscuredPrefs.HasKey("are"))
		{
			string[] datas = ObscuredPrefs.GetString("are").Split(new char[]{'\n'});
			// The trailing "\n" leaves an empty last element. For example, "a\nb\n" splits into
			// ["a","b",""], so the loop parses only the first two. A repeated equipment ID makes
			// Dictionary.Add throw.
			for (int i = 0; i < datas.Length-1; i++)
			{
				Equipment e = Equipment.Parse(datas[i]);
				eq.Add(e.ID, e);
			}
		}
		return eq;
	}
	
	/// <summary>
	/// Leaves out the dungeon and PvP reward heroes, while IsAllHeroUnlocked counts them, so the
	/// two can disagree about whether a hero remains locked.
	/// </summary>
	public static List<int> GetLockedHero()
	{
		List<int> locked = new List<int>();
		foreach (KeyValuePair<int, string> h in ZenvonixConstants.DATA_HERO)
		{
			if (h.Key == ZenvonixConstants.HERO_REWARD_DUNGEON || h.Key == ZenvonixConstants.HERO_REWARD_PVP)
			{
				continue;
			}
			if (!ObscuredPrefs.HasKey(h.Value))
			{
				locked.Add(h.Key);
			}
		}
		return locked;
	}
	
	/// <summary>
	/// Reports the collector achievement on every call and always resets the hero's equipment to 0,
	/// even for a hero who is already unlocked.
	/// </summary>
	public static void UnlockHero(int heroID)
	{
		ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.ChampionCollector);
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_HERO[heroID], 0);
		Save();
	}
	
	public static void LockHero(int heroID)
	{
		if (ObscuredPrefs.HasKey(ZenvonixConstants.DATA_HERO[heroID]))
		{
			ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_HERO[heroID]);
			ObscuredPrefs.Save();
		}
	}
	
	public static bool IsAllHeroUnlocked()
	{
		foreach (KeyValuePair<int, string> h in ZenvonixConstants.DATA_HERO)
		{
			if (!ObscuredPrefs.HasKey(h.Value))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsHeroUnlocked(int heroID)
	{
		return ObscuredPrefs.HasKey(ZenvonixConstants.DATA_HERO[heroID]);
	}
	
	/// <summary>
	/// The stored false means "unlocked but not yet shown"; SaveUnlockedUnitShown flips it to true.
	/// </summary>
	public static void UnlockUnit(int id)
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_UNLOCKED_UNIT[id], false);
		Save();
	}
	
	public static bool IsUnitUnlocked(int id)
	{
		return ObscuredPrefs.HasKey(ZenvonixConstants.DATA_UNLOCKED_UNIT[id]);
	}
	
	/// <summary>
	/// Flushes after each key. Unit flags are not hashed, so Save() is not needed.
	/// </summary>
	public static void DeleteUnlockedUnits()
	{
		foreach (KeyValuePair<int,string> pair in ZenvonixConstants.DATA_UNLOCKED_UNIT)
		{
			ObscuredPrefs.DeleteKey(pair.Value);
			ObscuredPrefs.Save();
		}
	}
	
	public static void SaveUnlockedUnitShown(int id)
	{
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_UNLOCKED_UNIT[id], true);
		Save();
	}
	
	/// <summary>
	/// True only for a unit that has a key (unlocked) whose shown flag is still false.
	/// </summary>
	public static bool IsUnitUnlockedShouldBeShown(int id)
	{
		if (IsUnitUnlocked(id))
		{
			return !ObscuredPrefs.GetBool(ZenvonixConstants.DATA_UNLOCKED_UNIT[id]);
		}
		return false;
	}
	
	/// <summary>
	/// The scene id is not hashed; save=false defers the flush to whatever Save runs next.
	/// </summary>
	public static void SaveScene(int sceneID, bool save)
	{
		ObscuredPrefs.SetInt("to", sceneID);
		if (save)
		{
			Save();
		}
	}
	
	public static void SaveBattleResult(BattleResult result)
	{
		ObscuredPrefs.SetString("do", result.ToString());
		Save();
	}
		
	public static BattleResult LoadBattleResult()
	{
		if (ObscuredPrefs.HasKey("do"))
		{
			return BattleResult.Parse(ObscuredPrefs.GetString("do"));
		}
		return null;
	}
	
	public static void DeleteBattleResult()
	{
		ObscuredPrefs.DeleteKey("do");
		Save();
	}

	public static void SaveCampaign(WorldController world, bool save)
	{
		ObscuredPrefs.SetString("boxer", world.ToString());
		if (save)
		{
			Save();
		}
	}
	
	/// <summary>
	/// There is no presence check; call HasCampaign first to tell an absent campaign from an empty
	/// one.
	/// </summary>
	public static string LoadCampaign()
	{
		return ObscuredPrefs.GetString("boxer");
	}
	
	public static bool HasCampaign()
	{
		return ObscuredPrefs.HasKey("boxer");
	}
	
	public static void SaveCampaignReward(CampaignReward reward)
	{
		ObscuredPrefs.SetString("coolie", reward.ToString());
		Save();
	}
	
	public static void DeleteCampaignReward()
	{
		ObscuredPrefs.DeleteKey("coolie");
		Save();
	}
	
	/// <summary>
	/// Unlike the battle reward loaders, there is no HasKey guard; the stored string goes straight
	/// to CampaignReward.Parse.
	/// </summary>
	public static CampaignReward LoadCampaignReward()
	{
		return CampaignReward.Parse(ObscuredPrefs.GetString("coolie"));
	}

	/// <summary>
	/// Stores the stage as its enum integer; GetLastStage returns -1 when none has been saved.
	/// </summary>
	public static void SaveLastStage(ZenvonixConstants.STAGES stage)
	{
		ObscuredPrefs.SetInt("tampering", (int)stage);
		Save();
		AzureGoogleAnalytics.Instance.ga.LogEvent("Progress", "Skirmish", stage.ToString() + " Started", 1);
	}
	
	public static int GetLastStage()
	{
		return ObscuredPrefs.GetInt("tampering", -1);
	}
	
	/// <summary>
	/// Returns 0 both for a locked stage and for an unlocked stage with no wins; IsStageUnlocked
	/// tells these apart.
	/// </summary>
	public static int GetVictoryCount(ZenvonixConstants.STAGES stage)
	{
		return ObscuredPrefs.GetInt(ZenvonixConstants.DATA_STAGE_COUNT[stage], 0);
	}

	/// <summary>
	/// Starts at 1 if the stage key is missing, otherwise adds 1 to the stored count (3 becomes 4).
	/// Because a key means unlocked, a win on a locked stage also unlocks it. The new count is sent
	/// as the analytics value.
	/// </summary>
	public static void IncreaseVictory(ZenvonixConstants.STAGES stage)
	{
		int val = 1;
		if (ObscuredPrefs.HasKey(ZenvonixConstants.DATA_STAGE_COUNT[stage]))
		{
			val = GetVictoryCount(stage)+1;
		}
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_STAGE_COUNT[stage], val);
		// Only stages 2, 4, 8, 9, 10 and 11 and 12 report an achievement; the remaining cases do
		// nothing.
		switch (stage)
		{
		case ZenvonixConstants.STAGES.STAGE1:
			{
				break;
			}
		case ZenvonixConstants.STAGES.STAGE2:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishChampion1);
				break;
			}
		case ZenvonixConstants.STAGES.STAGE3:
			{
				break;
			}
		case ZenvonixConstants.STAGES.STAGE4:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishChampion2);
				break;
			}
		case ZenvonixConstants.STAGES.STAGE5:
			{
				break;
			}
		case ZenvonixConstants.STAGES.STAGE6:
			{
				break;
			}
		case ZenvonixConstants.STAGES.STAGE7:
			{
				break;
			}
		case ZenvonixConstants.STAGES.STAGE8:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishHero4);
				break;
			}
		case ZenvonixConstants.STAGES.STAGE9:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishChampion3);
				break;
			}
		case ZenvonixConstants.STAGES.STAGE10:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishChampion4);
				break;
			}
		case ZenvonixConstants.STAGES.STAGE11:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishHero5);
				break;
			}
		case ZenvonixConstants.STAGES.STAGE12:
			{
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.SkirmishHero6);
				break;
			}
		}
		Save();
		AzureGoogleAnalytics.Instance.ga.LogEvent("Progress", "Skirmish", stage.ToString() + " Cleared", val);
	}
				
	public static bool IsStageUnlocked(ZenvonixConstants.STAGES stage)
	{
		if (ObscuredPrefs.HasKey(ZenvonixConstants.DATA_STAGE_COUNT[stage]))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Writes a count of 0, which marks the stage unlocked. Only non-tutorial stages reach
	/// SaveLastUnlockedMap, which is where Save() runs, so unlocking TUTORIAL relies on the caller
	/// to flush.
	/// </summary>
	public static void UnlockStage(ZenvonixConstants.STAGES stage)
	{
		if (IsStageUnlocked(stage))
		{ 
			return;
		}
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_STAGE_COUNT[stage], 0);
		if (stage != ZenvonixConstants.STAGES.TUTORIAL)
		{
			SaveLastUnlockedMap(stage);
		}
	}
	
	/// <summary>
	/// Appends the stage's integer with "|" separators. Starting from empty, stage 3 gives "3", and
	/// stage 5 then gives "3|5".
	/// </summary>
	public static void SaveLastUnlockedMap(ZenvonixConstants.STAGES stage)
	{
		string data = LoadLastUnlockedMap();
		data = data + (data == string.Empty ? string.Empty : "|") + (int)stage;
		ObscuredPrefs.SetString("lemap", data);
		Save();
	}
	
	public static string LoadLastUnlockedMap()
	{
		return ObscuredPrefs.GetString("lemap", string.Empty);
	}
	
	public static void ClearUnlockedMap()
	{
		ObscuredPrefs.DeleteKey("lemap");
		ObscuredPrefs.Save();
	}
	
	public static void SavePVPUnlock()
	{
		ObscuredPrefs.SetBool("AKOan", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadPVPUnlock()
	{
		return ObscuredPrefs.GetBool("AKOan", false);
	}
	
	/// <summary>
	/// LoadCommunicator returns null, not an empty string, when nothing is stored.
	/// </summary>
	public static void SaveCommunicator(string comData)
	{
		ObscuredPrefs.SetString("jailbroken", comData);
		Save();
	}
	
	public static string LoadCommunicator()
	{
		if (ObscuredPrefs.HasKey("jailbroken"))
		{
			return ObscuredPrefs.GetString("jailbroken");
		}
		return null;
	}
	
	public static void SaveWeather(string weatherData, bool save)
	{
		ObscuredPrefs.SetString("better", weatherData);
		if (save)
		{
			Save();
		}
	}
	
	public static string LoadWeather()
	{
		return ObscuredPrefs.GetString("better", string.Empty);
	}
	
	public static void SaveDungeonBest(int best)
	{
		ObscuredPrefs.SetInt("dubes", best);
		Save();
	}
	
	public static int LoadDungeonBest()
	{
		return ObscuredPrefs.GetInt("dubes", 0);
	}
	
	public static void SavePromo()
	{
		ObscuredPrefs.SetBool("somdf", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadPromo()
	{
		return ObscuredPrefs.GetBool("somdf", false);
	}
	
	public static void SavePromo2()
	{
		ObscuredPrefs.SetBool("somd2", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadPromo2()
	{
		return ObscuredPrefs.GetBool("somd2", false);
	}

	/// <summary>
	/// Uses plain PlayerPrefs with integer 1/0 instead of ObscuredPrefs, unlike the other promo
	/// flags.
	/// </summary>
	public static void SavePromo3()
	{
		PlayerPrefs.SetInt("somd3", 1);
		PlayerPrefs.Save();
	}
	
	public static bool LoadPromo3()
	{
		return PlayerPrefs.GetInt("somd3", 0) == 1;
	}
	
	public static void ResetPromo3()
	{
		PlayerPrefs.SetInt("somd3", 0);
		PlayerPrefs.Save();
	}
	
	public static void SaveNewFusion()
	{
		ObscuredPrefs.SetBool("newjnal", true);
		ObscuredPrefs.Save();
	}
	
	public static bool LoadNewFusion()
	{
		return ObscuredPrefs.GetBool("newjnal", false);
	}

	public static void SetNoMoreAds()
	{
		ObscuredPrefs.SetBool("sdani", true);
		ObscuredPrefs.Save();
	}
	
	public static void SetShowAds()
	{
		ObscuredPrefs.SetBool("sdani", false);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// The stored flag means "no more ads", so it is inverted; ads load by default.
	/// </summary>
	public static bool ShouldLoadAds()
	{
		return !ObscuredPrefs.GetBool("sdani", false);
	}
	
	public static int GetRewardDungeonIndex()
	{
		return ObscuredPrefs.GetInt("nbvcf9", 0);
	}

	/// <summary>
	/// Two overloads exist: this one increments the stored index, and the int overload sets it
	/// outright. SaveRewardPVP follows the same pattern.
	/// </summary>
	public static void SaveRewardDungeon()
	{
		int val = GetRewardDungeonIndex()+1;
		ObscuredPrefs.SetInt("nbvcf9", val);
		ObscuredPrefs.Save();
	}
	
	public static void SaveRewardDungeon(int val)
	{
		ObscuredPrefs.SetInt("nbvcf9", val);
		ObscuredPrefs.Save();
	}
	
	public static int GetRewardPVPIndex()
	{
		return ObscuredPrefs.GetInt("astudn", 0);
	}
	
	public static void SaveRewardPVP(int val)
	{
		ObscuredPrefs.SetInt("astudn", val);
		ObscuredPrefs.Save();
	}

	public static void SaveRewardPVP()
	{
		int val = GetRewardPVPIndex()+1;
		ObscuredPrefs.SetInt("astudn", val);
		ObscuredPrefs.Save();
	}
	
	public static void SaveRivalPower(int power)
	{
		ObscuredPrefs.SetInt("aoajfk", power);
		ObscuredPrefs.Save();
	}
	
	public static int LoadRivalPower()
	{
		return ObscuredPrefs.GetInt("aoajfk", 0);
	}

	public static void SavePvpResult(int result)
	{
		ObscuredPrefs.SetInt("apajgj", result);
		ObscuredPrefs.Save();
	}
	
	public static int LoadPvpResult()
	{
		return ObscuredPrefs.GetInt("apajgj", 0);
	}
	
	/// <summary>
	/// Writes 0 rather than deleting the key; LoadPvpResult also defaults to 0, so readers see the
	/// same value either way.
	/// </summary>
	public static void DeletePvpResult()
	{
		SavePvpResult(0);
	}
	
	public static void SavePvpTeam(string team)
	{
		ObscuredPrefs.SetString("mkmkmk", team);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// The default team is built from current equipment. After SetDefault (hero 9 at 0, hero 12 at
	/// 4) it reads "9:0|12:4|1:0|2:0".
	/// </summary>
	public static string LoadPvpTeam()
	{
		string defaultTeam = 9 + ":" + Data.LoadHeroEquipment(9) + "|" +
							 12 + ":" + Data.LoadHeroEquipment(12) + "|1:0|2:0";
		return ObscuredPrefs.GetString("mkmkmk", defaultTeam);
	}
	
	public static void ResetRefreshTicket()
	{
		ObscuredPrefs.SetBool("nnajjj", true);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// True means a refresh is still allowed; saving uses it up until ResetRefreshTicket restores
	/// it.
	/// </summary>
	public static void SaveRefreshTicket()
	{
		ObscuredPrefs.SetBool("nnajjj", false);
		ObscuredPrefs.Save();
	}
	
	public static bool CanRefreshTicket()
	{
		return ObscuredPrefs.GetBool("nnajjj", true);
	}
		
	/// <summary>
	/// Every value GetHash reads must be written before this runs, otherwise the stored hash
	/// describes older data.
	/// </summary>
	public static void Save()
	{
		string concat = GetHash();
		ObscuredPrefs.SetString("here", concat);
		AzureMagic.CreateMagicFiles(concat);
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Returns true whenever a hash was ever stored, even if it no longer matches; a mismatch only
	/// logs an analytics event. It returns false on a fresh install or after DeleteData until the
	/// next Save().
	/// </summary>
	public static bool CanLoad()
	{
		if (ObscuredPrefs.HasKey("here"))
		{
			string concat = GetHash();
			if (ObscuredPrefs.GetString("here") != concat)
			{
				AzureGoogleAnalytics.Instance.ga.LogEvent("Other", "Data Modified", "Save Data Modified", 0);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also removes the stored hash and magic files, so CanLoad reports false afterwards.
	/// </summary>
	public static void DeleteData()
	{
		// delete cached file
		Caching.CleanCache();
		// delete all data
		ObscuredPrefs.DeleteAll();
		AzureMagic.DeleteMagicFiles();
		ObscuredPrefs.Save();
	}
	
	/// <summary>
	/// Several of the removed keys feed GetHash, so it ends with Save() to store a hash that
	/// matches what is left.
	/// </summary>
	public static void DeleteCampaignData()
	{
		ObscuredPrefs.DeleteKey("boxer");
		ObscuredPrefs.DeleteKey("tampering");
		ObscuredPrefs.DeleteKey("jailbroken");
		ObscuredPrefs.DeleteKey("do");
		ObscuredPrefs.DeleteKey("better");
		ObscuredPrefs.DeleteKey("herder");
		ObscuredPrefs.DeleteKey("shibainu");
		ObscuredPrefs.DeleteKey("luer");
		Save();
	}
	
	/// <summary>
	/// Concatenates the values with no separators, e.g. emerald 12 then sapphire 3 gives "123…",
	/// and passes the result to AzureMagic.GetHash. Changing which values are included, or their
	/// order, makes every existing stored hash fail to match in CanLoad.
	/// </summary>
	private static string GetHash()
	{
		string concat = string.Empty;
		concat += LoadEmerald().ToString();
		concat += LoadSapphire().ToString();
		concat += LoadEXP().ToString();
		concat += LoadMedal().ToString();
		concat += LoadAP().ToString();
		concat += GetCampaignHero(0).ToString();
		concat += GetCampaignHero(1).ToString();
		concat += LoadWeather();
		concat += LoadLeprechaun();
		concat += ObscuredPrefs.GetString("coolie");
		concat += ObscuredPrefs.GetString("herder");
		concat += ObscuredPrefs.GetString("shibainu");
		concat += ObscuredPrefs.GetInt("dubes");
		return AzureMagic.GetHash(concat);
	}
}
