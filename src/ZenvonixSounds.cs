/*
 * Central lookup tables of audio clip names used across the game, all exposed as static members.
 * Plain string constants name the music and one-off effects. The dictionaries map game values to
 * clip names: button kinds, stages, fortress types and job ids. Attack sounds are split into three
 * parallel tables, one for the swing, one for a normal hit and one for a critical hit, all keyed
 * by the same job ids. A caller picks the table that matches the outcome and looks up the
 * attacker's job. All strings are names only; loading and playing them is left to the code that
 * reads these members.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZenvonixSounds
{
	////////////////////////////////////////////////////////////////////////////
	// Background Musics
	////////////////////////////////////////////////////////////////////////////
	public enum Button
	{
		Button1,
		Button2,
		Button3,
		PopupClose,
		Popup,
		/// <summary>
		/// The explicit values 99 and 100 leave a gap after the first five members, which take 0 to
		/// 4 implicitly.
		/// </summary>
		ButtonNo = 99,
		/// <summary>
		/// Maps to an empty clip name in ButtonNames.
		/// </summary>
		None = 100,
	}

	#region BGM
	/// <summary>
	/// Battle music variants, each a separate clip name a caller can choose between.
	/// </summary>
	public const string BGM_BATTLE_1 = "Zenvonix - Battle Theme";
	public const string BGM_BATTLE_2 = "Zenvonix - Battle Theme 2";
	public const string BGM_BATTLE_3 = "Zenvonix - Battle Theme 3";
	public const string BGM_BATTLE_4 = "Zenvonix - Battle Theme 4";
	public const string BGM_MAINMENU = "Zenvonix - Main Menu";
	public const string BGM_SPLASH = "Zenvonix - Title Screen";
	public const string BGM_WORLD_1 = "Zenvonix - Map Theme";
	public const string BGM_WORLD_2 = "Zenvonix - Map Theme 2";
	#endregion

	#region VOLUME
	/// <summary>
	/// Music volume levels, on a 0 to 1 scale: full, and 0.4 for a quieter secondary level.
	/// </summary>
	public const float VOLUME_BGM_DEFAULT = 1.0f;
	public const float VOLUME_BGM_SUB = 0.4f;
	#endregion

	/// <summary>
	/// Music per stage. Every regular stage, including TUTORIAL, uses BGM_WORLD_1, and only BOSS1
	/// uses BGM_WORLD_2. The field is not readonly, so the dictionary reference itself can be
	/// replaced at runtime. Indexing with a stage that has no entry throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<ZenvonixConstants.STAGES, string> STAGE_BGM = new Dictionary<ZenvonixConstants.STAGES, string> {
		{ ZenvonixConstants.STAGES.TUTORIAL, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE1, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE2, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE3, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE4, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE5, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE6, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE7, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE8, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE9, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE10, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE11, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.STAGE12, BGM_WORLD_1 },
		{ ZenvonixConstants.STAGES.BOSS1, BGM_WORLD_2 },
	};

	/// <summary>
	/// Every Button member has an entry, so indexing with any declared Button value succeeds.
	/// Button3 and Popup share the same clip, and the Popup clip is the same string as SFX_POPUP.
	/// None maps to string.Empty.
	/// </summary>
	public static readonly Dictionary<Button, string> ButtonNames = new Dictionary<Button, string> {
		{ Button.Button1, "REV3 click" },
		{ Button.Button2, "REV3 dismiss" },
		{ Button.Button3, "REV3 pop up" },
		{ Button.PopupClose, "SFX_PopupClose" },
		{ Button.Popup, "REV3 pop up" },
		{ Button.ButtonNo, "Fatal Shot" },
		{ Button.None, string.Empty},
	};

	////////////////////////////////////////////////////////////////////////////
	// SFX
	////////////////////////////////////////////////////////////////////////////
	#region SFX
	public const string SFX_SCOUT = "SFX_Scout";
	public const string SFX_ASSASSINATE = "SFX_Assassinate";
	public const string SFX_ASSASSINATE_FAILED = "SFX_AssassinateFailed";
	public const string SFX_ASSASSINATE_SUCCESS = "SFX_AssassinateSuccess";
	public const string SFX_RIOT = "SFX_Riot";
	public const string SFX_RIOT_FAILED = "SFX_RiotFailed";
	public const string SFX_RIOT_SUCCESS = "SFX_RiotSuccess";
	public const string SFX_BUTTON_PVP_BATTLE = "ButtonPvpBattle";
	public const string SFX_VICTORY_RESOURCE = "SFX_VictoryScore3";
	public const string SFX_CAPITAL = "Castle-Capital";
	/// <summary>
	/// The casing of these weather clip names is kept exactly as written. A lookup by name is only
	/// as tolerant of case as the code that loads the clip.
	/// </summary>
	public const string SFX_WEATHER_ACID_RAIN = "ACID rAIN";
	public const string SFX_WEATHER_SNOWSTORM = "SNOwSTOrm";
	public const string SFX_WEATHER_MIASMA = "mIASmA";
	public const string SFX_WEATHER_VOLCANIC_RAIN = "WeatherVolcano";
	public const string SFX_SHOW_DIALOG = "SFX_ShowDialog";
	public const string SFX_REVIVE = "SFX_Revive";
	public const string SFX_RESOURCE_GET = "SFX_ResourceGet";
	public const string SFX_REWARD_ITEM = "SFX_RewardItem";
	public const string SFX_NEXT = "SFX_Next";
	public const string SFX_NEXT_FAIL = "SFX_NextFail";
	public const string SFX_EXTENSION = "SFX_Extension";
	public const string SFX_LEPRE_ON = "SFX_LeprechaunOn";
	public const string SFX_LEPRE_OFF = "SFX_LeprechaunOff";
	public const string SFX_DIALOG = "SFX_Dialogue";
	public const string SFX_DIALOG_CLOSE = "SFX_DialogueClose";
	public const string SFX_SWIPE = "SFX_Swipe";
	public const string SFX_INGAME_COMMAND = "SFX_IngameCommand";
	public const string SFX_ITEM_BUTTON = "SFX_ITEM_BUTTON";	
	public const string SFX_TITLE = "SFX_TitleScreenButton";
	public const string SFX_GHOST = "SFX_Ghost";
	public const string SFX_DISMISS_UNIT = "SFX_DismissUnit";
	public const string SFX_SLIDE_SCREEN_CLOSE = "SFX_SlideScreenClose";
	public const string SFX_SLIDE_SCREEN = "SFX_SlideScreen";
	public const string SFX_LEVELUP_UNIT = "SFX_LevelUpUnit";
	public const string SFX_POPUP = "REV3 pop up";
	public const string SFX_POPUP_CLOSE = "SFX_PopupClose";
	public const string SFX_TAB_STATUS = "SFX_TabStatus";
	public const string SFX_HERO_CLICK = "SFX_HeroClick";
	public const string SFX_ASSIGN = "SFX_Assign";
	public const string SFX_UNASSIGN = "SFX_Unassign";
	public const string SFX_LevelUp = "SFX_Levelup";
	public const string SFX_VICTORY_ANTHEM = "SFX_VictoryAnthem";
	public const string SFX_VICTORY_ANTHEM_2 = "SFX_VictoryAnthem2";
	public const string SFX_LOSE_ANTHEM = "SFX_LoseAnthem";
	public const string SFX_ANNIHILATED_ANTHEM = "SFX_AnnihilatedAnthem";
	public const string SFX_METEOR_WIND = "MeteorWind";
	public const string SFX_METEOR_CRASH = "MeteorCrash";
	public const string SFX_CHARGE = "Skill_Charge";
	/// <summary>
	/// Also used as the critical-hit clip for the sword, dagger and several other jobs in
	/// AttackCritSFX.
	/// </summary>
	public const string SFX_SWORD_CRIT = "SFX_DMG_Sword2";
	public const string SFX_SWORDRUSH = "Sword Rush";
	public const string SFX_ARCANE_SHIELD = "Arcane Shield";
	public const string SFX_UNLOCK = "SFX_Unlocked";
	public const string SFX_OPEN_CHEST = "SFX_Chest";
	public const string SFX_FUSION = "SFX_Fusion";
	public const string SFX_POISON_DAMAGE = "SFX_Poison";
	public const string SFX_STUN = "Ailments_Stun";
	public const string SFX_SILENCE = "Ailments_Silence";
	public const string SFX_POISON = "Ailments_Poison";
	public const string SFX_STATSUP = "StatsUp";
	public const string SFX_STATSDOWN = "StatsDown";

	/// <summary>
	/// Clip per fortress type. CAPITAL reuses SFX_CAPITAL, while the other types use inline
	/// strings. A type missing from the map throws on indexing.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, string> CastleSounds = new Dictionary<FORTRESS_TYPE, string> {
		{ FORTRESS_TYPE.CAPITAL, SFX_CAPITAL },
		{ FORTRESS_TYPE.GOLD, "Castle-Gold" },
		{ FORTRESS_TYPE.STONE, "Castle-Stone" },
		{ FORTRESS_TYPE.SPECIAL, "Castle-Special" },
		{ FORTRESS_TYPE.STRONGHOLD, "Castle-Stronghold" },
	};

	/// <summary>
	/// Clip played when a unit of a given job attacks, keyed by job id. Jobs that share a weapon
	/// class share a clip, for example all three bow jobs use SFX_Bow. Besides the JOBS constants,
	/// the raw keys 22 to 27 have their own entries. Any new job id needs an entry here, and in the
	/// hit and crit tables, before it is looked up by indexer.
	/// </summary>
	public static readonly Dictionary<int, string> UnitAttackSFX = new Dictionary<int, string> {
		// Sword
		{ JOBS.WORRIER, "SFX_Sword" },
		{ JOBS.INVADER, "SFX_Sword" },
		{ JOBS.SPY, "SFX_Sword" },
		
		// Bows
		{ JOBS.SCOUT, "SFX_Bow" },
		{ JOBS.TRACKER, "SFX_Bow" },
		{ JOBS.SNIPER, "SFX_Bow" },
		
		// Magic
		{ JOBS.THAUMATURGE, "SFX_Magic" },
		{ JOBS.ENCHANTER, "SFX_Magic" },
		{ JOBS.PYROMANCER, "SFX_Magic" },
		{ JOBS.LUMINARY, "SFX_Magic" },
		
		// Knives
		{ JOBS.ROGUE, "SFX_Knife" },
		{ JOBS.SHADOW, "SFX_Knife" },
		{ JOBS.ASSASSIN, "SFX_Knife" },
		{ JOBS.MAIKO, "SFX_Knife" },
		
		// Blunt
		{ JOBS.KNIGHT, "SFX_Blunt1" },
		{ JOBS.PALADIN, "SFX_Blunt2" },
		
		// Axes
		{ JOBS.BARBARIAN, "SFX_Axe" },

		// Boomerang
		{ JOBS.BUSHI, "SFX_Boomerang" },

		// Goat
		{ JOBS.WARCHIEF,  "SFX_GoatAttack" },

		// Mantis
		{ JOBS.CONJURERK, "SFX_MantisAttack" },

		//Dragon
		{ JOBS.QUEEN, "SFX_DragonAttack" },

		{ 22,  "SFX_Sword" },
		{ 23,  "SFX_Sword" },
		{ 24,  "SFX_Sword" },
		{ 25,  "SFX_Sword" },
		{ 26,  "SFX_Magic" },
		{ 27,  "SFX_Sword" },
	};

	/// <summary>
	/// Clip for a normal hit, keyed by the same job ids as UnitAttackSFX. The grouping differs from
	/// the attack table: for example, MAIKO uses a knife clip there but SFX_DMG_Sword here, and
	/// BARBARIAN moves from axe to sword.
	/// </summary>
	public static readonly Dictionary<int, string> AttackHitSFX = new Dictionary<int, string> {
		// Sword
		{ JOBS.WORRIER, "SFX_DMG_Sword" },
		{ JOBS.INVADER, "SFX_DMG_Sword" },
		{ JOBS.SPY, "SFX_DMG_Sword" },
		
		// Bows
		{ JOBS.SCOUT, "SFX_DMG_Arrow" },
		{ JOBS.TRACKER, "SFX_DMG_Arrow" },
		{ JOBS.SNIPER, "SFX_DMG_Arrow" },
		
		// Magic
		{ JOBS.THAUMATURGE, "SFX_DMG_Magic" },
		{ JOBS.ENCHANTER, "SFX_DMG_Magic" },
		{ JOBS.PYROMANCER, "SFX_DMG_Magic" },
		{ JOBS.LUMINARY, "SFX_DMG_Magic" },
		
		// Dagger
		{ JOBS.ROGUE, "SFX_DMG_Sword" },
		{ JOBS.SHADOW, "SFX_DMG_Sword" },
		{ JOBS.ASSASSIN, "SFX_DMG_Sword" },
		{ JOBS.BARBARIAN, "SFX_DMG_Sword" },
		
		// Blunt
		{ JOBS.KNIGHT, "SFX_DMG_Blunt" },
		{ JOBS.PALADIN, "SFX_DMG_Blunt" },
		
		// Boomerang
		{ JOBS.MAIKO, "SFX_DMG_Sword" },
		{ JOBS.BUSHI, "SFX_DMG_Blunt" },
		
		// Goat
		{ JOBS.WARCHIEF,  "SFX_DMG_Blunt" },

		// Mantis
		{ JOBS.CONJURERK, "SFX_DMG_Sword" },

		//Dragon
		{ JOBS.QUEEN, "SFX_DMG_Blunt" },

		{ 22,  "SFX_DMG_Blunt" },
		{ 23,  "SFX_DMG_Sword" },
		{ 24,  "SFX_DMG_Sword" },
		{ 25,  "SFX_DMG_Sword" },
		{ 26,  "SFX_DMG_Magic" },
		{ 27,  "SFX_DMG_Sword" },
	};

	/// <summary>
	/// Clip for a critical hit. It mirrors AttackHitSFX key for key, and most entries use a "2"
	/// variant of the hit clip. For example, SCOUT goes from SFX_DMG_Arrow to SFX_DMG_Arrow2, while
	/// sword-type hits map to SFX_SWORD_CRIT.
	/// </summary>
	public static readonly Dictionary<int, string> AttackCritSFX = new Dictionary<int, string> {
		// Sword
		{ JOBS.WORRIER, SFX_SWORD_CRIT },
		{ JOBS.INVADER, SFX_SWORD_CRIT },
		{ JOBS.SPY, SFX_SWORD_CRIT },
		
		// Bows
		{ JOBS.SCOUT, "SFX_DMG_Arrow2" },
		{ JOBS.TRACKER, "SFX_DMG_Arrow2" },
		{ JOBS.SNIPER, "SFX_DMG_Arrow2" },
		
		// Magic
		{ JOBS.THAUMATURGE, "SFX_DMG_Magic2" },
		{ JOBS.ENCHANTER, "SFX_DMG_Magic2" },
		{ JOBS.PYROMANCER, "SFX_DMG_Magic2" },
		{ JOBS.LUMINARY, "SFX_DMG_Magic2" },
		
		// Dagger
		{ JOBS.ROGUE, SFX_SWORD_CRIT },
		{ JOBS.SHADOW, SFX_SWORD_CRIT },
		{ JOBS.ASSASSIN, SFX_SWORD_CRIT },
		{ JOBS.BARBARIAN, SFX_SWORD_CRIT },
		
		// Blunt
		{ JOBS.KNIGHT, "SFX_DMG_Blunt2" },
		{ JOBS.PALADIN, "SFX_DMG_Blunt2" },
		
		// Boomerang
		{ JOBS.MAIKO, SFX_SWORD_CRIT },
		{ JOBS.BUSHI, "SFX_DMG_Blunt2" },
		
		// Goat
		{ JOBS.WARCHIEF,  "SFX_DMG_Blunt2" },

		// Mantis
		{ JOBS.CONJURERK, SFX_SWORD_CRIT },

		//Dragon
		{ JOBS.QUEEN, "SFX_DMG_Blunt2" },

		{ 22,  "SFX_DMG_Blunt2" },
		{ 23,  SFX_SWORD_CRIT },
		{ 24,  SFX_SWORD_CRIT },
		{ 25,  SFX_SWORD_CRIT },
		{ 26,  "SFX_DMG_Magic2" },
		{ 27,  SFX_SWORD_CRIT },
	};

	/// <summary>
	/// Only WARCHIEF, CONJURERK and QUEEN have a clip for taking damage. Indexing with any other
	/// job throws KeyNotFoundException, so a caller must check with TryGetValue or ContainsKey for
	/// every other unit.
	/// </summary>
	public static readonly Dictionary<int, string> GetHitSFX = new Dictionary<int, string> {
		// Goat
		{ JOBS.WARCHIEF,  "SFX_GoatDamaged" },

		// Mantis
		{ JOBS.CONJURERK, "SFX_MantisDamaged" },

		//Dragon
		{ JOBS.QUEEN, "SFX_DragonDamaged" },
	};

	/// <summary>
	/// The remaining effect names are plain constants, not tied to any of the lookup tables above.
	/// </summary>
	public const string SFX_MISS = "SFX_Miss";
	public const string SFX_CAST = "Cast";
	public const string SFX_THROW = "Throw";
	public const string SFX_DASH = "Dash";
	public const string SFX_DRAIN = "Drain";
	public const string SFX_PAPER = "REV3 quest-kertas";

	public const string SFX_MARCH = "UnitMarch";
	public const string SFX_SHOP_BELL = "SFX_DoorBell";
	public const string SFX_HEAL = "Heal";
	public const string SFX_POTION = "Potion";
	public const string SFX_POTION_USED = "SFX_PotionUsed";
	public const string SFX_RETREAT = "Retreat";
	public const string SFX_UPGRADE = "SFX_Upgrade";
	/// <summary>
	/// The constant name and its clip string differ in wording, so a search by clip name will not
	/// find this member by its name.
	/// </summary>
	public const string SFX_INVADE = "sword-click";
	public const string SFX_CHAIN = "SFX_GuildOpenClose";
	public const string SFX_GUILD_CLOSE = "SFX_GuildClose";
	public const string SFX_WEATHER_CHANGE = "SFX_WeatherChange";
	public const string SFX_CLOCK_TICK = "SFX_ClockNeedle";
	public const string SFX_PURCHASE = "SFX_Purchase";
	public const string SFX_FAIL = "SFX_FailAnthem";
	public const string SFX_SUCCESS = "SFX_SuccessAnthem";
	public const string SFX_SWORD_FIGHT = "SFX_SwordFight";
	public const string SFX_VILLAGE_BUILD = "SFX_VillageBuild";
	public const string SFX_CHASE_BURGLAR = "SFX_ChaseBurglar";
	public const string SFX_INVENTORY_OPEN = "SFX_InventoryOpen";
	public const string SFX_INVENTORY_CLOSE = "SFX_InventoryClose";

	
	#endregion
}
