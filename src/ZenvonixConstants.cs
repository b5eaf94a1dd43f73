/*
 * Holds the game's fixed tuning numbers, lookup tables, display strings and enums as static and
 * const members of one class, with GetMystery as its only method. The static readonly tables are
 * built once, when the type first initializes, and C# runs those initializers in the order they
 * are written. Some tables point at private arrays or constants declared above them, so that order
 * matters. Many int-keyed tables share one numbering: UNIT_ID for units and heroes, STAGES for
 * maps, and 1–4 for regions and weather. Ids have to agree across every table that uses them.
 * GetMystery draws a weighted index from MysteryRRList and returns the matching entry of
 * MysteryBoxItems.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The class is not static, but every field and method in it is static or const, so an instance
/// carries no data of its own.
/// </summary>
public class ZenvonixConstants
{
	public static readonly string FILE_PATH = (Application.platform == RuntimePlatform.Android)? string.Empty : "file://";
	
	public const int VERSION 										= 1;
	/// <summary>
	/// The value ends with a slash, so a relative name can be added straight after it without
	/// another separator.
	/// </summary>
	public const string SERVER_ROOT									= "https://files.example/u/000000/";
	public const string VERSION_NAME								= "v. 1.4.1";
	public const string STORE_LINK									= "http://play.google.com/store/apps/details?id=com.example.strategygame";
	/// <summary>
	/// The extension includes its leading dot, so it goes straight onto a bare name.
	/// </summary>
	public const string BUNDLE_EXTENSION							= ".unity3d";
	public const int VIDEO_REWARD 									= 3;
	/// <summary>
	/// These scene names are compared as exact text, so the compiler does not catch a typo; it only
	/// shows when something looks a scene up by that name.
	/// </summary>
	public const string SCENE_SPLASH								= "SplashSetup";
	public const string SCENE_MAINMENU								= "MainMenu";
	public const string SCENE_WORLD									= "WorldMap1";
	public const string SCENE_BATTLE								= "BattleSimulator";
	
	public static readonly float STAGE_MIN_ORTHO					= 240f;	
	public static readonly float[] STAGE_MAP_SCALE 				    = new float[]{ 1, 1, 1, 1, 1 };
	/// <summary>
	/// Only STAGE1–STAGE4 have entries, and every value is 0. Reading any other stage with the
	/// indexer throws KeyNotFoundException, so code that reads the cost of other stages needs
	/// TryGetValue or a new entry.
	/// </summary>
	public static readonly Dictionary<STAGES, int> MAP_UNLOCK_COST  	= new Dictionary<STAGES, int>(){{ STAGES.STAGE1, 0 }, { STAGES.STAGE2, 0 }, { STAGES.STAGE3, 0 }, { STAGES.STAGE4, 0 }};
	/// <summary>
	/// The keys 1–13 line up with the numbers of STAGE1 through BOSS1. Several keys share a file:
	/// 5–8 reuse "1"–"4", and 11–12 reuse "5"–"6". This matches MAP_NAMES, where STAGE5–STAGE8 and
	/// STAGE11–STAGE12 are the "(Hard)" versions of earlier maps. For example, key 5 (STAGE5) loads
	/// file "1", the same as STAGE1.
	/// </summary>
	public static readonly Dictionary<int, string> MAP_FILE_NAME  	= new Dictionary<int, string>(){{ 1, "1" }, { 2, "2" }, { 3, "3" }, { 4, "4" }, { 5, "1" }, { 6, "2" }, { 7, "3" }, { 8, "4" }, { 9, "5" }, { 10, "6" }, { 11, "5" }, { 12, "6" }, { 13, "7" }};
	/// <summary>
	/// Every STAGES member except DUNGEON has a name here, so a name lookup for DUNGEON has to be
	/// handled apart from this table.
	/// </summary>
	public static readonly Dictionary<STAGES, string> MAP_NAMES 	= new Dictionary<STAGES, string>() {{ STAGES.TUTORIAL, "Tutorial" }, { STAGES.STAGE1, "Isle of The Heretic" },  { STAGES.STAGE2, "Forsaken Plateau" }, { STAGES.STAGE3, "Forbidden Battleground" }, { STAGES.STAGE4, "Valley of The Apostles" }, { STAGES.STAGE5, "Isle of The Heretic (Hard)" },  { STAGES.STAGE6, "Forsaken Plateau (Hard)" }, { STAGES.STAGE7, "Forbidden Battleground (Hard)" }, { STAGES.STAGE8, "Valley of The Apostles (Hard)" }, { STAGES.STAGE9, "Cape of Baron" }, { STAGES.STAGE10, "Archaic Fields" }, { STAGES.STAGE11, "Cape of Baron (Hard)" }, { STAGES.STAGE12, "Archaic Fields (Hard)" }, { STAGES.BOSS1, "Land of Elysion" }};
	/// <summary>
	/// This builds a single chain. Each stage needs one victory on the stage just before it, from
	/// STAGE1 (after TUTORIAL) up to BOSS1 (after STAGE12). TUTORIAL points at itself with a count
	/// of 0, which a victoryCount of 0 meets at once. DUNGEON leaves the chain and needs one STAGE4
	/// victory, the same condition STAGE5 has.
	/// </summary>
	public static readonly Dictionary<STAGES, MapRequirement> MAP_UNLOCK_REQUIREMENT = new Dictionary<STAGES, MapRequirement>()
	{ 
		{ STAGES.TUTORIAL, new MapRequirement( STAGES.TUTORIAL, 0 ) },			
	 	{ STAGES.STAGE1, new MapRequirement( STAGES.TUTORIAL, 1 ) }, 
		{ STAGES.STAGE2, new MapRequirement( STAGES.STAGE1, 1 ) }, 
		{ STAGES.STAGE3, new MapRequirement( STAGES.STAGE2, 1 ) }, 
		{ STAGES.STAGE4, new MapRequirement( STAGES.STAGE3, 1 ) }, 
		{ STAGES.STAGE5, new MapRequirement( STAGES.STAGE4, 1 ) }, 
		{ STAGES.STAGE6, new MapRequirement( STAGES.STAGE5, 1 ) }, 
		{ STAGES.STAGE7, new MapRequirement( STAGES.STAGE6, 1 ) }, 
		{ STAGES.STAGE8, new MapRequirement( STAGES.STAGE7, 1 ) }, 
		{ STAGES.STAGE9, new MapRequirement( STAGES.STAGE8, 1 ) }, 
		{ STAGES.STAGE10, new MapRequirement( STAGES.STAGE9, 1 ) }, 
		{ STAGES.STAGE11, new MapRequirement( STAGES.STAGE10, 1 ) }, 
		{ STAGES.STAGE12, new MapRequirement( STAGES.STAGE11, 1 ) }, 
		{ STAGES.BOSS1, new MapRequirement( STAGES.STAGE12, 1 ) }, 
		{ STAGES.DUNGEON, new MapRequirement( STAGES.STAGE4, 1 ) },
	};	
	/// <summary>
	/// The keys are UNIT_ID values: 5 BRAWLER, 6 HARPOON, 7 SPELLBLADE and 8 ASSASSIN. The same
	/// four keys show up in UNLOCK_CROWN_REQUIREMENT and DATA_UNLOCKED_UNIT, so adding a unit that
	/// unlocks means adding it to all three tables.
	/// </summary>
	public static readonly Dictionary<int, MapRequirement> UNIT_UNLOCK_REQUIREMENT = new Dictionary<int, MapRequirement>()
	{ 
		{ 5, new MapRequirement( STAGES.STAGE2, 1 ) }, 
		{ 6, new MapRequirement( STAGES.STAGE3, 1 ) }, 
		{ 7, new MapRequirement( STAGES.STAGE3, 1 ) }, 
		{ 8, new MapRequirement( STAGES.STAGE4, 1 ) }, 
	};
	/// <summary>
	/// These numbers are unit ids: 26 is UNIT_ID.AMDIER and 25 is UNIT_ID.ANTHARA. Both also appear
	/// as keys in DATA_HERO and HERO_PROFILE.
	/// </summary>
	public static readonly int HERO_REWARD_DUNGEON					= 26;
	public static readonly int HERO_REWARD_PVP						= 25;
	
	public const int ITEM_USAGE_MAX_SKIRMISH						= 5;
	public const int ITEM_USAGE_MAX_DUNGEON							= 5;
	/// <summary>
	/// The PVP limit is 0, while skirmish and dungeon both allow 5.
	/// </summary>
	public const int ITEM_USAGE_MAX_PVP 							= 0;
	public const int BUFF_LIMIT										= 4;
	public const int EP_LIMIT										= 7;
	/// <summary>
	/// EP_DEFAULT plus one UPGRADE_EP_VALUE gives 5 + 2 = 7, which is exactly EP_LIMIT. A single
	/// step of 2 from the default reaches the cap, and any further step passes it unless something
	/// clamps the result.
	/// </summary>
	public const int EP_DEFAULT										= 5;
	public const int UPGRADE_EP_VALUE								= 2;
	/// <summary>
	/// 23 is the same number as UNIT_ID.DUELIST, and DEFAULT_EQ_1 is used as a key in UNIT_COST,
	/// UNIT_UPGRADE_COST and UNIT_UPGRADE_SKILL_COST. Changing it moves all three entries to a
	/// different id. DEFAULT_EQ_2 is 4, the same number as UNIT_ID.THIEF.
	/// </summary>
	public const int DEFAULT_EQ_1									= 23;
	public const int DEFAULT_EQ_2									= 4;
	
	public const int MAX_CROWN 										= 50;
	public const int MAX_UNIT_FORMATION 							= 6;
	public const float PURCHASE_CONFIRM_DURATION 					= 2f;
	public const int CAMPAIGN_STARTING_CROWN 						= 5;
	public const int FORTRESS_CAPACITY 								= 12;
	/// <summary>
	/// The chance values in this class are floats on a 0–100 scale. RIOT_CHANCE reaches 100 at its
	/// top, and RARE, EPIC and LEGEND_CHANCE add up to exactly 100.
	/// </summary>
	public const float DUELIST_CHANCE								= 15f;
	public const float LEPRECHAUN_MOVE_CHANCE						= 70f;
	public const int LEPRECHAUN_STAY_DURATION						= 2;
	public const float LEPRECHAUN_EVENT_RATE						= 65f;
	/// <summary>
	/// ATTACK and ASSASSINATE both cost 3, RIOT costs 2, and QUEST and SCOUT cost 1 each.
	/// </summary>
	public const int ACTION_ATTACK_COST 							= 3;
	public const int ACTION_QUEST_COST 								= 1;
	public const int ACTION_SCOUT_COST 								= 1;
	public const int ACTION_RIOT_COST 								= 2;
	public const int ACTION_ASSASSINATE_COST 						= 3;
	public const float ASSASSINATE_CHANCE							= 65f;
	public const int DUNGEON_HP_RECOVER 							= 75;
	public const int DUNGEON_AP_RECOVER 							= 3;
	
	/// <summary>
	/// STATE_WORLD and STATE_BATTLE are plain ints, 0 and 1, so any int compared against them must
	/// use the same two numbers.
	/// </summary>
	public const int STATE_WORLD 									= 0;
	public const int STATE_BATTLE 									= 1;
	
	/// <summary>
	/// The DATA_ strings are compared only as exact text, and as const values they are compiled
	/// into every place that uses them. Editing one changes what every user passes, and two entries
	/// with equal text could no longer be told apart. The same holds for the string values in the
	/// DATA_UPGRADE_BONUS, DATA_HERO, DATA_UNLOCKED_UNIT, DATA_STAGE_COUNT and DATA_POPUP_STAGE
	/// tables below.
	/// </summary>
	public const string DATA_TACTICS_QUEST							= "nasnd";
	public const string DATA_TACTICS_SCOUT							= "nsjnd";
	public const string DATA_TACTICS_RIOT							= "nfuad";
	public const string DATA_TACTICS_ASSASSIN						= "kanxy";
	public const string DATA_NEW_FUSION 							= "newjnal";
	public const string DATA_LEVELUP_BONUS 							= "kamdbon";
	public const string DATA_FB_LIKE 								= "fbiklue";
	public const string DATA_RATE_US 								= "ratus";
	public const string DATA_NO_ADS									= "sdani";
	public const string DATA_PROMO_1 								= "somdf";
	public const string DATA_PROMO_2 								= "somd2";
	public const string DATA_PROMO_3 								= "somd3";
	public const string DATA_SOUND 									= "shabe";
	public const string DATA_EQUIPMENTS 							= "are";
	public const string DATA_EMERALD 								= "hello";
	public const string DATA_SAPPHIRE 								= "yo";
	public const string DATA_EXP 									= "pug";
	public const string DATA_MEDAL 									= "vvv";
	public const string DATA_AP 									= "what";
	public const string DATA_CAMPAIGN 								= "boxer";
	public const string DATA_CAMPAIGN_REWARD 						= "coolie";
	public const string DATA_BATTLE_REWARD_ATTACKER 				= "herder";
	public const string DATA_BATTLE_REWARD_DEFENDER 				= "shibainu";
	public const string DATA_LAST_STAGE 							= "tampering";
	public const string DATA_WEATHER 								= "better";
	public const string DATA_BATTLE_RESULT							= "do";
	public const string DATA_LAST_SCENE								= "to";
	public const string DATA_HERO1									= "you";
	public const string DATA_HERO2									= "trying";
	public const string DATA_EQUIP1									= "cheating";
	public const string DATA_EQUIP2									= "cracking";
	public const string DATA_SECRET									= "here";
	public const string DATA_COMMUNICATOR							= "jailbroken";
	public const string DATA_DUNGEON_BEST							= "dubes";
	public const string DATA_PVP_UNLOCK								= "AKOan";
	public const string DATA_LAST_UNLOCKED_MAP						= "lemap";
	public const string DATA_TUTORIAL								= "tutu";
	public const string DATA_TUTORIAL_FINISHED						= "tutuf";
	public const string DATA_LEPRECHAUN 							= "luer";
	public const string DATA_LEPRECHAUN_INFO 						= "luein";
	public const string DATA_TUTORIAL_LEVELUP						= "luplup";
	public const string DATA_DUNGEON_INFO							= "dundund";
	public const string DATA_DUNGEON_UNLOCKED_INFO					= "dloloca";
	public const string DATA_STRONGHOLD 							= "diablooo";
	public const string DATA_DUELIST 								= "ddkamska";
	public const string DATA_REWARD_DUNGEON 						= "nbvcf9";
	public const string DATA_REWARD_PVP 							= "astudn";
	public const string DATA_REFRESH_TICKET							= "nnajjj";
	public const string DATA_TIME									= "timas";
	public const string DATA_RIVAL_POWER							= "aoajfk";
	public const string DATA_PVP_RESULT								= "apajgj";
	public const string DATA_PVP_TEAM								= "mkmkmk";
	
	/// <summary>
	/// IAPJewelID maps ShopJewelButton actions SAPPHIRE1–SAPPHIRE6 onto these six id strings, so
	/// renaming one here changes the id reported for that button.
	/// </summary>
	public const string IAP_SAPPHIRE_1 								= "sapphire1";
	public const string IAP_SAPPHIRE_2 								= "sapphire2";
	public const string IAP_SAPPHIRE_3 								= "sapphire3";
	public const string IAP_SAPPHIRE_4 								= "sapphire4";
	public const string IAP_SAPPHIRE_5 								= "sapphire5";
	public const string IAP_SAPPHIRE_6 								= "sapphire6";
	/// <summary>
	/// Here the constant's name ends in 5 while its value ends in 1. Callers get the value
	/// "emerald1", whatever the name suggests.
	/// </summary>
	public const string IAP_EMERALD_5 								= "emerald1";
	public const int IAP_EMERALD_5_VALUE 							= 500;
	
	/// <summary>
	/// These three weights are passed to AzureRNG.MakeRRList in this order to build MysteryRRList:
	/// 10 + 75 + 15 = 100. EPIC_CHANCE also fills the key-2 entry of FUSION_SUCCESS_RATE, so
	/// changing it changes both the mystery weights and that fusion rate.
	/// </summary>
	public const float RARE_CHANCE 									= 10f;
	public const float EPIC_CHANCE 									= 75f;
	public const float LEGEND_CHANCE 								= 15f;
	/// <summary>
	/// DUNGEON_UNLOCK_TEXT builds its message from this value when the type initializes, so the
	/// shown price follows any change here.
	/// </summary>
	public const int DUNGEON_UNLOCK_COST							= 35;
	public const int HERO_MAX_LIFE									= 3;
	/// <summary>
	/// The numbers are not in written order: NONE 0, ACID 1, METEOR 2, BLIZZARD 3 and MIST 4.
	/// Values 1–4 match the WEATHER enum and the keys of the four WEATHER_ tables further down.
	/// WEATHER_NONE (0) has no entry in any of those tables.
	/// </summary>
	public const int WEATHER_NONE 									= 0;
	public const int WEATHER_ACID 									= 1;
	public const int WEATHER_MIST 									= 4;
	public const int WEATHER_METEOR 								= 2;
	public const int WEATHER_BLIZZARD 								= 3;
	
	public const float WEATHER_OCCURENCE 							= 18f;
	/// <summary>
	/// Meteor damage sits between 50 and 100. Whether 100 itself can occur depends on the random
	/// call that uses these bounds.
	/// </summary>
	public const int WEATHER_METEOR_DAMAGE_MIN 						= 50;
	public const int WEATHER_METEOR_DAMAGE_MAX 						= 100;
	
	/// <summary>
	/// The categories run 0–4 with no gaps, so they can index an array of five.
	/// </summary>
	public const int UNIT_CATEGORY_COMMON 							= 0;
	public const int UNIT_CATEGORY_SPECIAL 							= 1;
	public const int UNIT_CATEGORY_HERO 							= 2;
	public const int UNIT_CATEGORY_OTHER 							= 3;
	public const int UNIT_CATEGORY_SECRET 							= 4;
	
	public const int UNIT_TYPE_MELEE 								= 0;
	public const int UNIT_TYPE_RANGED 								= 1;
	
	/// <summary>
	/// The mixed case is part of the value, and string equality checks against it are
	/// case-sensitive.
	/// </summary>
	public const string EQUIPMENT_UNKNOWN_NAME 						= "UNKNOwN";
	public const string EQUIPMENT_UNKNOWN_DESC 						= "Unknown Item";
	
	/// <summary>
	/// The rarities start at 1, so RARITY_COUNT (7) equals the highest value, RARITY_STAR. An array
	/// of RARITY_COUNT entries therefore needs index rarity − 1. For example, RARITY_LEGEND (5)
	/// maps to index 4.
	/// </summary>
	public const int RARITY_COUNT 									= 7;
	public const int RARITY_COMMON 									= 1;
	public const int RARITY_UNCOMMON								= 2;
	public const int RARITY_RARE 									= 3;
	public const int RARITY_EPIC 									= 4;
	public const int RARITY_LEGEND 									= 5;
	public const int RARITY_GODLIKE 								= 6;
	public const int RARITY_STAR 									= 7;
	
	public const float STEP_FORWARD_RANGE 							= 30f;
	public const int AP_COST_ATTACK 								= 2;
	public const int AP_RECOVERY_PER_TURN 							= 1;
	public const float OD_BASE_SPEED								= 600;
	public const float OD_DAMAGE_BONUS 								= 0.1f;
	public const float OD_ACC_BONUS 								= 10f;
	public const float OD_CRITRATE_BONUS							= 10f;
	public const int OD_BAR_LAP_LIMIT 								= 3;
	public const float SWIPE_SENSITIVITY							= 0.25f;

	public const string ANIMATION_IDLE 								= "idle";
	public const string ANIMATION_ATTACK 							= "attack";
	public const string ANIMATION_STAGGER 							= "stagger";
	public const string ANIMATION_DASH 								= "dash";
	public const string ANIMATION_CAST1 							= "cast1";
	public const string ANIMATION_CAST2 							= "cast2";
	public const string ANIMATION_CASTOFF							= "castoff";
	public const string ANIMATION_CHARGE 							= "charge";
	/// <summary>
	/// ANIMATION_STUN and ANIMATION_AILMENTS_STUN hold the same text, "stun". Anything keyed by
	/// animation name cannot tell the two apart.
	/// </summary>
	public const string ANIMATION_STUN 								= "stun";	
	public const string ANIMATION_AILMENTS_POISON 					= "poison";
	public const string ANIMATION_AILMENTS_SILENCE 					= "silence";
	public const string ANIMATION_AILMENTS_STUN		 				= "stun";
	
	public const float ANIMATION_DURATION_DEAD 						= 1f;
	public const float ANIMATION_DURATION_MOVE 						= 0.25f;
	public const float ANIMATION_DURATION_EVADE 					= 0.1f;
	public const float ANIMATION_DURATION_STAGGER 					= 0.5f;
	public const float ANIMATION_DURATION_PROJECTILE 				= 0.3f;
	/// <summary>
	/// WAITDEAD (1.9) is longer than DEAD (1) plus STAGGER (0.5), which together make 1.5.
	/// </summary>
	public const float ANIMATION_DURATION_WAITDEAD 					= 1.9f;
	public const float ANIMATION_DURATION_SHOWSPACE 				= 0.5f;
	public const float ANIMATION_DURATION_AFTERATTACK 				= 0.5f;
	public const float ANIMATION_DURATION_FADE_AILMENTS 			= 0.5f;
	public const float ANIMATION_DURATION_CHANGE_HEALTHBAR 			= 0.15f;
	
	public const string ANIMATION_EFFECT_CHARGE 					= "Charge";
	public const string ANIMATION_EFFECT_CURED 						= "Cured";
	public const string ANIMATION_EFFECT_POISON 					= "Poison";
	public const string ANIMATION_EFFECT_CRITICAL 					= "CriticalEffect";
	public const string ANIMATION_EFFECT_DUST 						= "SPT_Dust";
	public const string ANIMATION_EFFECT_DUST_BACK 					= "SPT_DustBack";
	/// <summary>
	/// Vector3 and Color are structs, and C# cannot declare a const of a struct type. These are
	/// static readonly instead and are set once at type initialization.
	/// </summary>
	public static readonly Vector3 OFFSET_HEALTHBAR 				= new Vector3( 0f, -100f, -10f );
	
	public const float HIGHLIGHT_DURATION 							= 0.25f;
	public static readonly Color HIGHLIGHT_DARK 					= new Color( 0f, 0f, 0f, 0.7f );
	/// <summary>
	/// The keys cover 1–27, the full UNIT_ID range, and each maps to one of three hit names. Key 18
	/// is written before 17, which has no effect on lookups.
	/// </summary>
	public static readonly Dictionary<int, string> SPLASH_NAME 		= new Dictionary<int, string>()
	{
		{ 1, "HitMelee" }, { 2, "HitRanged" }, { 3, "HitMagic" }, { 4, "HitMelee" }, { 5, "HitMelee" }, { 6, "HitRanged" }, { 7, "HitMagic" }, { 8, "HitMelee" }, { 9, "HitMelee" }, { 10, "HitMelee" }, { 11, "HitRanged" }, { 12, "HitRanged" }, { 13, "HitMelee" }, { 14, "HitMelee" }, { 15, "HitMagic" }, { 16, "HitMagic" }, { 18, "HitMelee" }, { 17, "HitMelee" }, { 19, "HitRanged" }, { 20, "HitMelee" }, { 21, "HitMelee" }, { 22, "HitMelee" }, { 23, "HitMelee" }, { 24, "HitMelee" }, { 25, "HitMelee" }, { 26, "HitMagic" }, { 27, "HitMelee" }
	};
	/// <summary>
	/// RANGE_FRONT, RANGE_BACK and RANGE_RESERVE are 0, 1 and 2 with no gaps, so they can index a
	/// three-slot array.
	/// </summary>
	public const int RANGE_FRONT 									= 0;
	public const int RANGE_BACK 									= 1;
	public const int RANGE_RESERVE 									= 2;
	
	public static readonly Color COLOR_POISONED 								= new Color( 0.488f, 1f, 0.355f, 1f );
	public static readonly Color COLOR_POISONED2 								= new Color( 0.688f, 1f, 0.555f, 1f );
	public static readonly Color COLOR_POISONED_DARK 							= new Color( 0.2f, 0.34f, 0.2f, 1f );
	public static readonly Color COLOR_HEALTHBAR_ALLY							= new Color( 0.318f, 0.733f, 0f, 1f );
	/// <summary>
	/// Each _HALF colour has the same RGB as its full colour with alpha set to 0.5. Changing one
	/// colour's RGB means changing its pair too.
	/// </summary>
	public static readonly Color COLOR_HEALTHBAR_ALLY_HALF 						= new Color( 0.318f, 0.733f, 0f, 0.5f );
	public static readonly Color COLOR_HEALTHBAR_ENEMY 							= new Color( 0.86f, 0.06f, 0.06f, 1f );
	public static readonly Color COLOR_HEALTHBAR_ENEMY_HALF 					= new Color( 0.86f, 0.06f, 0.06f, 0.5f );
	public static readonly Color COLOR_TRANSPARENT 								= new Color( 1f, 1f, 1f, 0f );
	/// <summary>
	/// There are five colours with alpha 1. Red stays near 1 while green drops from 0.953 to 0, so
	/// index 0 is the yellowest and index 4 is pure red.
	/// </summary>
	public static readonly Color[] COLOR_LEVEL_ENABLED							= new Color[]{ new Color( 0.984f, 0.953f, 0f, 1f ), new Color( 1f, 0.807f, 0f, 1f ), new Color( 1f, 0.647f, 0f, 1f ), new Color( 1f, 0.514f, 0f, 1f ), new Color( 0.988f, 0f, 0f, 1f ) };
	public static readonly Color COLOR_EQUIP_LOCKED 							= new Color( 0.15f, 0.15f, 0.15f, 1f );

	/// <summary>
	/// A single poison tick falls between 15 and 30.
	/// </summary>
	public const int AILMENTS_POISON_DAMAGE_MIN 								= 15;
	public const int AILMENTS_POISON_DAMAGE_MAX 								= 30;
	
	/// <summary>
	/// Keys 0–6 give 100 at key 0, then 70 at key 1, falling by 10 for each step down to 20 at key
	/// 6. Keys above 6 have no entry, and the indexer throws for them.
	/// </summary>
	public static readonly Dictionary<int, float> RIOT_CHANCE 				= new Dictionary<int, float>() 
	{
		{ 0, 100f },
		{ 1, 70f },
		{ 2, 60f },
		{ 3, 50f },
		{ 4, 40f },
		{ 5, 30f },
		{ 6, 20f },
	};
	
	
	/// <summary>
	/// There is one storage string for each of four UpgradeBonus.STATS values: HP, DMG, EVA and
	/// ACC. A new stat needs a new entry here before anything can look it up.
	/// </summary>
	public static readonly Dictionary<UpgradeBonus.STATS, string> DATA_UPGRADE_BONUS 	= new Dictionary<UpgradeBonus.STATS, string>()
	{
		{ UpgradeBonus.STATS.HP, "amksd" }, { UpgradeBonus.STATS.DMG, "amksdasd" }, { UpgradeBonus.STATS.EVA, "amksdgwhe" }, { UpgradeBonus.STATS.ACC, "amksdqwue" }
	};
	
	/// <summary>
	/// These keys are the same eleven hero ids as in HERO_PROFILE: 9–16, 22, 25 and 26. Id 24 has
	/// an entry in UNIT_UPGRADE_COST but none here.
	/// </summary>
	public static readonly Dictionary<int, string> DATA_HERO 							= new Dictionary<int, string>()
	{
		{ 9, "xenta" },  { 10, "nottie" }, { 11, "pom" }, { 12, "golden" }, { 13, "labrador" }, { 14, "shihtzu" }, { 15, "papillon" },  { 16, "butterfly" }, { 22, "nyancat" },  { 26, "india" }, { 25, "samsam" }
	};
	
	public static readonly Dictionary<int, string> DATA_UNLOCKED_UNIT					= new Dictionary<int, string>()
	{
		{ 5, "rawr" }, { 7, "sbd"}, { 6, "poonie" }, { 8, "shio" }
	};
	
	/// <summary>
	/// Every STAGES member has an entry, DUNGEON included: fifteen in all, the same count as the
	/// enum. So a lookup with any STAGES value succeeds.
	/// </summary>
	public static readonly Dictionary<STAGES, string> DATA_STAGE_COUNT 				= new Dictionary<STAGES, string>()
	{
		{ STAGES.TUTORIAL, "tutudo" },{ STAGES.STAGE1, "siberian" }, { STAGES.STAGE2, "dutch" }, { STAGES.STAGE3, "shiba" }, { STAGES.STAGE4, "poodle" }, { STAGES.STAGE5, "plaew" }, { STAGES.STAGE6, "wealt" }, { STAGES.STAGE7, "tungi" }, { STAGES.STAGE8, "qwen" }, { STAGES.STAGE9, "newa" }, { STAGES.STAGE10, "opoas" }, { STAGES.STAGE11, "pasofoak" }, { STAGES.STAGE12, "kafofo" }, { STAGES.BOSS1, "najsnf" }, { STAGES.DUNGEON, "udun" }
	};
	/// <summary>
	/// Only STAGE1–STAGE5 and BOSS1 have entries. Lookups for other stages have to use TryGetValue
	/// or ContainsKey.
	/// </summary>
	public static readonly Dictionary<STAGES, string> DATA_POPUP_STAGE 				= new Dictionary<STAGES, string>()
	{
		{ STAGES.STAGE1, "pppp1" }, { STAGES.STAGE2, "pppp2" }, { STAGES.STAGE3, "pppp3" }, { STAGES.STAGE4, "pppp4" }, { STAGES.STAGE5, "pppp5" }, { STAGES.BOSS1, "pppp13" }
	};
	
	/// <summary>
	/// The SAPPHIRE_TO_EMERALD amounts here match the Value of the same action in ConvertTable, so
	/// a change to one table must be made to the other as well.
	/// </summary>
	public static readonly Dictionary<ShopJewelButton.ACTION, int> IAPJewel 			= new Dictionary<ShopJewelButton.ACTION, int>()
	{
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD1, 25 }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD2, 105 }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD3, 550 }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD4, 2875 }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD5, 6250 }, 
		{ ShopJewelButton.ACTION.SAPPHIRE1, 60 },
		{ ShopJewelButton.ACTION.SAPPHIRE2, 165 },
		{ ShopJewelButton.ACTION.SAPPHIRE3, 330 },
		{ ShopJewelButton.ACTION.SAPPHIRE4, 690 },
		{ ShopJewelButton.ACTION.SAPPHIRE5, 1500 },
		{ ShopJewelButton.ACTION.SAPPHIRE6, 4050 },
	};
	
	public static readonly Dictionary<ShopJewelButton.ACTION, string> IAPJewelID 		= new Dictionary<ShopJewelButton.ACTION, string>()
	{
		{ ShopJewelButton.ACTION.SAPPHIRE1, IAP_SAPPHIRE_1 },
		{ ShopJewelButton.ACTION.SAPPHIRE2, IAP_SAPPHIRE_2 },
		{ ShopJewelButton.ACTION.SAPPHIRE3, IAP_SAPPHIRE_3 },
		{ ShopJewelButton.ACTION.SAPPHIRE4, IAP_SAPPHIRE_4 },
		{ ShopJewelButton.ACTION.SAPPHIRE5, IAP_SAPPHIRE_5 },
		{ ShopJewelButton.ACTION.SAPPHIRE6, IAP_SAPPHIRE_6 },
	};
	
	/// <summary>
	/// For each action the Key rises from 5 to 1000, and Value divided by Key climbs steadily. For
	/// example, 25 / 5 = 5.0, 105 / 20 = 5.25, 550 / 100 = 5.5, 2875 / 500 = 5.75 and 6250 / 1000 =
	/// 6.25.
	/// </summary>
	public static readonly Dictionary<ShopJewelButton.ACTION, KeyValuePair<int, int>> ConvertTable 		= new Dictionary<ShopJewelButton.ACTION, KeyValuePair<int, int>>()
	{
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD1, new KeyValuePair<int, int>( 5, 25 ) }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD2, new KeyValuePair<int, int>( 20, 105 ) }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD3, new KeyValuePair<int, int>( 100, 550 ) }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD4, new KeyValuePair<int, int>( 500, 2875 ) }, 
		{ ShopJewelButton.ACTION.SAPPHIRE_TO_EMERALD5, new KeyValuePair<int, int>( 1000, 6250 ) }
	};
	
	/// <summary>
	/// Prices are ints keyed by ShopChestButton.ACTION. CHEST_EPIC2 costs 60, far below CHEST_EPIC
	/// at 300, and CHEST_STARTER at 685 is the highest.
	/// </summary>
	public static readonly Dictionary<ShopChestButton.ACTION, int> SHOP_PRICE 		= new Dictionary<ShopChestButton.ACTION, int>()
	{
		{ ShopChestButton.ACTION.CHEST_COMMON, 15 }, { ShopChestButton.ACTION.CHEST_UNCOMMON, 50 }, { ShopChestButton.ACTION.CHEST_RARE, 125 }, { ShopChestButton.ACTION.CHEST_EPIC, 300 }, { ShopChestButton.ACTION.CHEST_EPIC2, 60 }, { ShopChestButton.ACTION.CHEST_RANDOM_LEGEND, 35 }, { ShopChestButton.ACTION.CHEST_CHARACTER, 220 }, { ShopChestButton.ACTION.CHEST_STARTER, 685 }
	};
	
	/// <summary>
	/// These three entries are in the same order as the three weights in MysteryRRList. The numbers
	/// 2, 3 and 4 equal CHEST.RARE, CHEST.EPIC and CHEST.LEGEND, matching the order of the weight
	/// names.
	/// </summary>
	public static readonly List<int> MysteryBoxItems 	= new List<int>()
	{
		2, 3, 4
	};
	
	/// <summary>
	/// This list is built once at type initialization from the three const chances. Changing those
	/// chances needs a rebuild, not a change at run time.
	/// </summary>
	public static readonly AzureRRList MysteryRRList 	= AzureRNG.MakeRRList( new List<float>()
	{
		RARE_CHANCE,
		EPIC_CHANCE,
		LEGEND_CHANCE,
	});
	
	/// <summary>
	/// The index from AzureRNG.GetWithChance goes straight into MysteryBoxItems. It must fall in
	/// 0–2, because the list has three entries; anything else throws ArgumentOutOfRangeException.
	/// Weights and items pair up by position: the first weight, RARE_CHANCE at 10, goes with item
	/// 2.
	/// </summary>
	public static int GetMystery(){
		return MysteryBoxItems[ AzureRNG.GetWithChance( MysteryRRList ) ];
	}
	
	/// <summary>
	/// The message is put together once, at type initialization, with DUNGEON_UNLOCK_COST (35)
	/// dropped into the text before the run of spaces and the question mark.
	/// </summary>
	public static readonly string DUNGEON_UNLOCK_TEXT 					= "Are you sure want to unlock Dungeon Mode for " + DUNGEON_UNLOCK_COST + "      ?";
	
	/// <summary>
	/// Every STAGES member except DUNGEON has an entry here, so dungeon battles cannot read this
	/// table.
	/// </summary>
	public static readonly Dictionary<STAGES, CampaignReward> CAMPAIGN_REWARD_WIN 		= new Dictionary<STAGES, CampaignReward>()
	{
		{ STAGES.TUTORIAL, new CampaignReward( 0, 100 ) }, 
		{ STAGES.STAGE1, new CampaignReward( 20, 20 ) }, 
		{ STAGES.STAGE2, new CampaignReward( 50, 40 ) }, 
		{ STAGES.STAGE3, new CampaignReward( 80, 80 ) }, 
		{ STAGES.STAGE4, new CampaignReward( 140, 200 ) }, 
		{ STAGES.STAGE5, new CampaignReward( 50, 70 ) },
		{ STAGES.STAGE6, new CampaignReward( 130, 140 ) }, 
		{ STAGES.STAGE7, new CampaignReward( 190, 200 ) }, 
		{ STAGES.STAGE8, new CampaignReward( 270, 300 ) }, 
		{ STAGES.STAGE9, new CampaignReward( 160, 275 ) }, 	
		{ STAGES.STAGE10, new CampaignReward( 200, 330 ) }, 	
		{ STAGES.STAGE11, new CampaignReward( 310, 500 ) }, 	
		{ STAGES.STAGE12, new CampaignReward( 390, 700 ) }, 	
		{ STAGES.BOSS1, new CampaignReward( 600, 1200 ) }
	};
	/// <summary>
	/// This table is the same as CAMPAIGN_REWARD_WIN except at STAGE1 (30, 30 here against 20, 20)
	/// and STAGE2 (70, 60 against 50, 40). From STAGE3 on, the two tables agree.
	/// </summary>
	public static readonly Dictionary<STAGES, CampaignReward> CAMPAIGN_REWARD_LOSE 		= new Dictionary<STAGES, CampaignReward>()
	{
		{ STAGES.TUTORIAL, new CampaignReward( 0, 100 ) }, 
		{ STAGES.STAGE1, new CampaignReward( 30, 30 ) }, 
		{ STAGES.STAGE2, new CampaignReward( 70, 60 ) }, 
		{ STAGES.STAGE3, new CampaignReward( 80, 80 ) }, 
		{ STAGES.STAGE4, new CampaignReward( 140, 200 ) }, 
		{ STAGES.STAGE5, new CampaignReward( 50, 70 ) }, 
		{ STAGES.STAGE6, new CampaignReward( 130, 140 ) }, 
		{ STAGES.STAGE7, new CampaignReward( 190, 200 ) }, 
		{ STAGES.STAGE8, new CampaignReward( 270, 300 ) }, 
		{ STAGES.STAGE9, new CampaignReward( 160, 275 ) }, 
		{ STAGES.STAGE10, new CampaignReward( 200, 330 ) }, 
		{ STAGES.STAGE11, new CampaignReward( 310, 500 ) }, 
		{ STAGES.STAGE12, new CampaignReward( 390, 700 ) }, 	
		{ STAGES.BOSS1, new CampaignReward( 600, 1200 ) }
	};

	public static readonly Resource CAMPAIGN_STARTING_RESOURCES 						= new Resource( 250, 250 );
	/// <summary>
	/// MELEE_ID covers KNIGHT, THIEF, BRAWLER and ASSASSIN, and RANGED_ID covers ARCHER, MAGE,
	/// HARPOON and SPELLBLADE. Together they split ids 1–8 with no overlap. This matches how
	/// UNIT_COST and UNIT_UPGRADE_COST treat those ids.
	/// </summary>
	public static readonly int[] MELEE_ID 												= new int[]{ 1, 4, 5, 8 };
	public static readonly int[] RANGED_ID 												= new int[]{ 2, 3, 6, 7 };
	/// <summary>
	/// There are four entries, so only indices 0–3 are valid.
	/// </summary>
	public static readonly int[] CAPITAL_POPULATION 									= new int[]{ 20, 15, 24, 42 };
	
	/// <summary>
	/// The keys run 1–13, the same range as the numbers of STAGE1 through BOSS1. Each
	/// IngameHandicap takes seven floats. Keys 1–4 set the first argument below 1 (0.70 to 0.85),
	/// and from key 5 on it is above 1.
	/// </summary>
	public static readonly Dictionary<int, IngameHandicap> HANDICAPS 					= new Dictionary<int, IngameHandicap>()
	{
		{ 1, new IngameHandicap( 0.70f, 1f, 0.7f, 0.7f, 0.7f, 1f, 1f ) }, { 2, new IngameHandicap( 0.75f, 1f, 0.75f, 0.75f, 0.75f, 1f, 1f ) }, { 3, new IngameHandicap( 0.80f, 1f, 0.8f, 0.8f, 0.8f, 1f, 1f ) }, { 4, new IngameHandicap( 0.85f, 1f, 0.85f, 0.85f, 0.85f, 1f, 1f ) }, { 5, new IngameHandicap( 1.030f, 1f, 0.90f, 0.90f, 0.90f, 1f, 1f ) }, { 6, new IngameHandicap( 1.040f, 1f, 0.925f, 0.925f, 0.925f, 1f, 1f ) }, { 7, new IngameHandicap( 1.050f, 1f, 0.95f, 0.95f, 0.95f, 1f, 1f ) }, { 8, new IngameHandicap( 1.060f, 1f, 0.975f, 0.975f, 0.975f, 1f, 1f ) }, { 9, new IngameHandicap( 1.070f, 1f, 1f, 1f, 1f, 1f, 1f ) }, { 10, new IngameHandicap( 1.080f, 1f, 1.010f, 1f, 1f, 1f, 1f ) }, { 11, new IngameHandicap( 1.07f, 1f, 1.020f, 1f, 1f, 1f, 1f ) }, { 12, new IngameHandicap( 1.080f, 1f, 1.030f, 1f, 1f, 1f, 1f ) }, { 13, new IngameHandicap( 1.080f, 1f, 1.050f, 1.05f, 1.05f, 1f, 1f ) }
	};	
	/// <summary>
	/// In each array, index 0 is zero income and indices 1–3 rise, so levels 1–3 index it directly.
	/// GOLD rows fill only the first Resource argument and STONE rows only the second. CAPITAL and
	/// SPECIAL have identical rows.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, Resource[]> FORTRESS_INCOME 		= new Dictionary<FORTRESS_TYPE, Resource[]>()
	{
		{ FORTRESS_TYPE.GOLD, new Resource[]{ new Resource( 0, 0 ), new Resource( 25, 0 ), new Resource( 35, 0 ), new Resource( 50, 0 ) } }, 
		{ FORTRESS_TYPE.STONE, new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 25 ), new Resource( 0, 35 ), new Resource( 0, 50 ) } }, 
		{ FORTRESS_TYPE.CAPITAL, new Resource[]{ new Resource( 0, 0 ), new Resource( 25, 25 ), new Resource( 35, 35 ), new Resource( 50, 50 ) } }, 
		{ FORTRESS_TYPE.SPECIAL, new Resource[]{ new Resource( 0, 0 ), new Resource( 25, 25 ), new Resource( 35, 35 ), new Resource( 50, 50 ) } }, 
		{ FORTRESS_TYPE.STRONGHOLD, new Resource[]{ new Resource( 0, 0 ), new Resource( 15, 15 ), new Resource( 20, 20 ), new Resource( 25, 25 ) } }
	};
	/// <summary>
	/// Each array has three entries. Index 0 is a 999, 999 entry, and indices 1 and 2 hold the two
	/// upgrade costs. Reading index 3 throws, while the income, sprite and damage-reduction arrays
	/// all have four entries.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, Resource[]> FORTRESS_UPGRADE_COST_FORTRESS 		= new Dictionary<FORTRESS_TYPE, Resource[]>()
	{
		{ FORTRESS_TYPE.GOLD, new Resource[]{ new Resource( 999, 999 ), new Resource( 70, 20 ), new Resource( 120, 40 ) }}, 
		{ FORTRESS_TYPE.STONE, new Resource[]{ new Resource( 999, 999 ), new Resource( 20, 70 ), new Resource( 40, 120 ) }}, 
		{ FORTRESS_TYPE.SPECIAL, new Resource[]{ new Resource( 999, 999 ), new Resource( 70, 70 ), new Resource( 120, 120 ) }}, 
		{ FORTRESS_TYPE.CAPITAL, new Resource[]{ new Resource( 999, 999 ), new Resource( 75, 75 ), new Resource( 125, 125 ) }}, 
		{ FORTRESS_TYPE.STRONGHOLD, new Resource[]{ new Resource( 999, 999 ), new Resource( 65, 65 ), new Resource( 115, 115 ) }}
	};
	public static readonly Resource CAPITAL_CLAIM_REWARD 		= new Resource( 150, 150 );
	/// <summary>
	/// Every entry is 0, 0 for all five fortress types at every index, so reading this table yields
	/// nothing.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, Resource[]> KILL_FORTRESS_REWARD 		= new Dictionary<FORTRESS_TYPE, Resource[]>()
	{
		{ FORTRESS_TYPE.GOLD, new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ) }}, 
		{ FORTRESS_TYPE.STONE, new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ) }}, 
		{ FORTRESS_TYPE.SPECIAL, new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ) }}, 
		{ FORTRESS_TYPE.CAPITAL, new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ) }}, 
		{ FORTRESS_TYPE.STRONGHOLD, new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ), new Resource( 0, 0 ) }}
	};
	/// <summary>
	/// Index 0 and index 1 both use the Lv1 sprite, so index n from 1 to 3 shows Lv n. This keeps
	/// the array the same four-entry shape as FORTRESS_INCOME.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, string[]> FORTRESS_SPRITE_NAMES 	= new Dictionary<FORTRESS_TYPE, string[]>()
	{
		{ FORTRESS_TYPE.CAPITAL, new string[]{"Castle-Capital-Lv1", "Castle-Capital-Lv1", "Castle-Capital-Lv2", "Castle-Capital-Lv3"}}, 
		{ FORTRESS_TYPE.GOLD, new string[]{"Castle-Gold-Lv1", "Castle-Gold-Lv1", "Castle-Gold-Lv2", "Castle-Gold-Lv3"}},
		{ FORTRESS_TYPE.STONE, new string[]{"Castle-Stone-Lv1", "Castle-Stone-Lv1", "Castle-Stone-Lv2", "Castle-Stone-Lv3"}},
		{ FORTRESS_TYPE.SPECIAL, new string[]{"Castle-Special-Lv1", "Castle-Special-Lv1", "Castle-Special-Lv2", "Castle-Special-Lv3"}},
		{ FORTRESS_TYPE.STRONGHOLD, new string[]{"Castle-Stronghold-Lv1", "Castle-Stronghold-Lv1", "Castle-Stronghold-Lv2", "Castle-Stronghold-Lv3"}},
	};
	
	/// <summary>
	/// Every CHEST member has a sprite name. LEGEND and MYSTERY share "chest5.psd".
	/// </summary>
	public static readonly Dictionary<CHEST, string> CHEST_SPRITE_NAMES 			= new Dictionary<CHEST, string>()
	{
		{ CHEST.COMMON, "chest1.psd" }, 
		{ CHEST.UNCOMMON, "chest2.psd" },
		{ CHEST.RARE, "chest3.psd" },
		{ CHEST.EPIC, "chest4.psd" },
		{ CHEST.LEGEND, "chest5.psd" },	
		{ CHEST.MYSTERY, "chest5.psd" },	
		{ CHEST.GODLIKE, "chest6.psd" },
		{ CHEST.CHARACTER, "chestchara.psd" },
	};
	
	/// <summary>
	/// CHARACTER is 99, leaving a gap after MYSTERY. Code must not treat CHEST values as a dense
	/// 0..n range.
	/// </summary>
	public enum CHEST{
		COMMON = 0,
		UNCOMMON = 1,
		RARE = 2,
		EPIC = 3,
		LEGEND = 4,
		GODLIKE = 5,
		MYSTERY = 6,
		CHARACTER = 99,
	};
	
	/// <summary>
	/// Ids 1–8 split into melee units, costing 40 or 80 in the first argument, and ranged units,
	/// costing the same in the second. DEFAULT_EQ_1 (23) costs 60, 60.
	/// </summary>
	public static readonly Dictionary<int, Resource> UNIT_COST 							= new Dictionary<int, Resource>()
	{
		{ 1, new Resource( 40, 0 ) }, { 2, new Resource( 0, 40 ) }, { 3, new Resource( 0, 40 ) }, { 4, new Resource( 40, 0 ) }, { 5, new Resource( 80, 0 ) }, { 6, new Resource( 0, 80 ) }, { 7, new Resource( 0, 80 ) }, { 8, new Resource( 80, 0 ) },	
		{ 17, new Resource( 40, 0 ) }, { 19, new Resource( 0, 40 ) }, { DEFAULT_EQ_1, new Resource( 60, 60 ) }
	};
	/// <summary>
	/// The keys run 1–5. The first argument stays at 80 while the second rises by 20 for each key,
	/// from 0 to 80.
	/// </summary>
	public static readonly Dictionary<int, Resource> KILL_HERO_REWARD 					= new Dictionary<int, Resource>()
	{
		{ 1, new Resource( 80, 0 ) }, { 2, new Resource( 80, 20 ) }, { 3, new Resource( 80, 40 ) }, { 4, new Resource( 80, 60 ) }, { 5, new Resource( 80, 80 ) }
	};
	/// <summary>
	/// HERO_REVIVE_COST has ten entries: 75, 100 and 150 for indices 0–2, then 250 from index 3 on,
	/// the same as HERO_REVIVE_COST_MAX. Indices above 9 throw, so the max value has to cover
	/// anything beyond the array.
	/// </summary>
	public static readonly Resource HERO_REVIVE_COST_MAX 							    = new Resource( 250, 0 );
	public static readonly Resource[] HERO_REVIVE_COST 									= new Resource[]{ new Resource( 75, 0 ), new Resource( 100, 0 ), new Resource( 150, 0 ), new Resource( 250, 0 ), new Resource( 250, 0 ), new Resource( 250, 0 ), new Resource( 250, 0 ), new Resource( 250, 0 ), new Resource( 250, 0 ), new Resource( 250, 0 ) };
	/// <summary>
	/// The private cost arrays must stay written above UNIT_UPGRADE_COST. Static initializers run
	/// top to bottom, so if the dictionary came first it would store null references. Index 0 of
	/// each array is a 999, 999 entry, and indices 1–4 are the real step costs.
	/// </summary>
	private static readonly Resource[] HERO_UPGRADE_COST 								= new Resource[]{ new Resource( 999, 999 ), new Resource( 150, 60 ), new Resource( 300, 80 ), new Resource( 700, 200 ), new Resource( 1000, 300 ) };
	private static readonly Resource[] UNIT_MELEE1_UPGRADE_COST							= new Resource[]{ new Resource( 999, 999 ), new Resource( 100, 40 ), new Resource( 200, 60 ), new Resource( 500, 150 ), new Resource( 850, 300 ) };	
	private static readonly Resource[] UNIT_MELEE2_UPGRADE_COST							= new Resource[]{ new Resource( 999, 999 ), new Resource( 150, 60 ), new Resource( 300, 80 ), new Resource( 600, 200 ), new Resource( 950, 300 ) };
	/// <summary>
	/// The ranged cost arrays mirror the melee ones with the two Resource arguments swapped. For
	/// example, melee step 1 costs 100, 40 and ranged step 1 costs 40, 100.
	/// </summary>
	private static readonly Resource[] UNIT_RANGED1_UPGRADE_COST						= new Resource[]{ new Resource( 999, 999 ), new Resource( 40, 100 ), new Resource( 60, 200 ), new Resource( 150, 500 ), new Resource( 300, 850 ) };	
	private static readonly Resource[] UNIT_RANGED2_UPGRADE_COST						= new Resource[]{ new Resource( 999, 999 ), new Resource( 60, 150 ), new Resource( 80, 300 ), new Resource( 200, 600 ), new Resource( 300, 950 ) };	
	/// <summary>
	/// Many keys share one array instance, so all heroes point at the same HERO_UPGRADE_COST. A
	/// readonly field stops reassignment, not element writes, so changing one element through any
	/// key changes it for every unit that shares that array.
	/// </summary>
	public static readonly Dictionary<int, Resource[]> UNIT_UPGRADE_COST 				= new Dictionary<int, Resource[]>()
	{
		{ 1, UNIT_MELEE1_UPGRADE_COST }, { 2, UNIT_RANGED1_UPGRADE_COST }, { 3, UNIT_RANGED1_UPGRADE_COST }, { 4, UNIT_MELEE1_UPGRADE_COST }, { 5, UNIT_MELEE2_UPGRADE_COST }, { 6, UNIT_RANGED2_UPGRADE_COST }, { 7, UNIT_RANGED2_UPGRADE_COST }, { 8, UNIT_MELEE2_UPGRADE_COST },
		{ DEFAULT_EQ_1, UNIT_MELEE2_UPGRADE_COST },
		{ 9, HERO_UPGRADE_COST }, { 10, HERO_UPGRADE_COST }, { 13, HERO_UPGRADE_COST }, { 14, HERO_UPGRADE_COST }, { 12, HERO_UPGRADE_COST }, { 11, HERO_UPGRADE_COST }, { 16, HERO_UPGRADE_COST }, { 15, HERO_UPGRADE_COST }, { 22, HERO_UPGRADE_COST }, { 24, HERO_UPGRADE_COST }, { 25, HERO_UPGRADE_COST }, { 26, HERO_UPGRADE_COST }
	};
	
	/// <summary>
	/// SKILL_UPGRADE_COST and SKILL_UPGRADE_COST_BUFF must stay written above
	/// UNIT_UPGRADE_SKILL_COST for the same reason: initializers run in textual order. Both begin
	/// with 0, 0 at index 0. The normal table rises to 500 in the second argument, the buff table
	/// to 300.
	/// </summary>
	private static readonly Resource[] SKILL_UPGRADE_COST 								= new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 100 ), new Resource( 0, 200 ), new Resource( 0, 400 ), new Resource( 0, 500 ) };
	private static readonly Resource[] SKILL_UPGRADE_COST_BUFF 							= new Resource[]{ new Resource( 0, 0 ), new Resource( 0, 100 ), new Resource( 0, 150 ), new Resource( 0, 200 ), new Resource( 0, 300 ) };
	/// <summary>
	/// Keys map to one of the two shared arrays and are written in no set order. A key that appears
	/// twice in this initializer throws during type initialization, and then the whole class
	/// becomes unusable.
	/// </summary>
	public static readonly Dictionary<int, Resource[]> UNIT_UPGRADE_SKILL_COST 			= new Dictionary<int, Resource[]>()
	{
		{ 1, SKILL_UPGRADE_COST }, { 4, SKILL_UPGRADE_COST }, { 5, SKILL_UPGRADE_COST }, { 6, SKILL_UPGRADE_COST }, { 7, SKILL_UPGRADE_COST }, { 8, SKILL_UPGRADE_COST }, { 9, SKILL_UPGRADE_COST }, { 10, SKILL_UPGRADE_COST }, { 12, SKILL_UPGRADE_COST }, { 13, SKILL_UPGRADE_COST }, { 14, SKILL_UPGRADE_COST }, { 15, SKILL_UPGRADE_COST_BUFF }, { 17, SKILL_UPGRADE_COST }, { 18, SKILL_UPGRADE_COST }, { 22, SKILL_UPGRADE_COST }, { DEFAULT_EQ_1, SKILL_UPGRADE_COST }, { 20, SKILL_UPGRADE_COST }, { 19, SKILL_UPGRADE_COST_BUFF }, { 21, SKILL_UPGRADE_COST_BUFF }, { 11, SKILL_UPGRADE_COST_BUFF }, { 2, SKILL_UPGRADE_COST_BUFF }, { 3, SKILL_UPGRADE_COST_BUFF }, { 16, SKILL_UPGRADE_COST }, { 24, SKILL_UPGRADE_COST_BUFF}, { 35, SKILL_UPGRADE_COST }, { 36, SKILL_UPGRADE_COST_BUFF }, { 37, SKILL_UPGRADE_COST }, { 38, SKILL_UPGRADE_COST_BUFF }, { 40, SKILL_UPGRADE_COST }, { 39, SKILL_UPGRADE_COST }, { 43, SKILL_UPGRADE_COST }, { 44, SKILL_UPGRADE_COST_BUFF }, { 33, SKILL_UPGRADE_COST }, { 34, SKILL_UPGRADE_COST_BUFF }
	};
	/// <summary>
	/// The keys 5–8 are the same units as in UNIT_UNLOCK_REQUIREMENT, and each needs 15, well under
	/// MAX_CROWN (50).
	/// </summary>
	public static readonly Dictionary<int, int> UNLOCK_CROWN_REQUIREMENT 				= new Dictionary<int, int>()
	{
		{ 5, 15 },
		{ 6, 15 }, { 7, 15 }, { 8, 15 }
	};
	
	/// <summary>
	/// The keys follow the weather numbering 1–4, on the same 0–100 scale as the other chances:
	/// ACID 65, METEOR 35, BLIZZARD 50 and MIST 50.
	/// </summary>
	public static readonly Dictionary<int, float> WEATHER_AILMENTS_CHANCE 				= new Dictionary<int, float>()
	{
		{ 1, 65f }, { 2, 35f }, { 3, 50f }, { 4, 50f }
	};
	
	/// <summary>
	/// WEATHER_PHENOMENON_NAME, WEATHER_REGION_NAME and WEATHER_EFFECT all use keys 1–4 in the same
	/// order. A new weather or region number needs an entry in each one.
	/// </summary>
	public static readonly Dictionary<int, string> WEATHER_PHENOMENON_NAME 				= new Dictionary<int, string>()
	{
		{ 1, "Acid Rain" }, { 2, "Volcanic Rain" }, { 3, "Snowstorm" }, { 4, "Miasma" }
	};
	
	public static readonly Dictionary<int, string> WEATHER_REGION_NAME 					= new Dictionary<int, string>()
	{
		{ 1, "Grassland" }, { 2, "Volcano" }, { 3, "Arctic" }, { 4, "Darkland" }
	};
	
	public static readonly Dictionary<int, string> WEATHER_EFFECT 						= new Dictionary<int, string>()
	{
		{ 1, "WeatherAcidRain" }, { 2, "WeatherMeteor" }, { 3, "WeatherBlizzard" }, { 4, "WeatherMist" }
	};
	
	/// <summary>
	/// The keys are REGION values: 1–4 for the four regions, plus 99 (DUNGEON) and 100 (PVP). For
	/// keys 1–4 only the Key string changes while the Value is always "IBGCastle"; the dungeon and
	/// PVP pairs have their own two names.
	/// </summary>
	public static readonly Dictionary<int, KeyValuePair<string, string>> BACKGROUND_FILENAME	= new Dictionary<int, KeyValuePair<string,string>>()
	{
		{ 1, new KeyValuePair<string, string>( "IBGForest", "IBGCastle" ) },
		{ 2, new KeyValuePair<string, string>( "IBGVolcano", "IBGCastle" ) },
		{ 3, new KeyValuePair<string, string>( "IBGSnow", "IBGCastle" ) },
		{ 4, new KeyValuePair<string, string>( "IBGDark", "IBGCastle" ) },
		{ 99, new KeyValuePair<string, string>( "IBGDungeon1", "IBGDungeon2" ) },
		{ 100, new KeyValuePair<string, string>( "IBGPVP1", "IBGPVP2" ) }
	};
	/// <summary>
	/// Written out, the rates fall as 90, 75 (from EPIC_CHANCE), 60, 40 and 20 for keys 1–5. Keys
	/// outside 1–5 have no entry.
	/// </summary>
	public static readonly Dictionary<int, float> FUSION_SUCCESS_RATE 					= new Dictionary<int, float>()
	{
		{ 1, 90 }, { 2, EPIC_CHANCE }, { 3, 60 }, { 4, 40 },
		{ 5, 20 }
	};
	/// <summary>
	/// The costs rise with the key: emerald 5, 10, 15, 20, 30 and sapphire 2, 3, 5, 10, 15, both
	/// keyed 1–5 like FUSION_SUCCESS_RATE.
	/// </summary>
	public static readonly Dictionary<int, int> FUSION_COST_EMERALD 					= new Dictionary<int, int>()
	{
		{ 1, 5 }, { 2, 10 }, { 3, 15 }, { 4, 20 }, { 5, 30 }
	};
	public static readonly Dictionary<int, int> FUSION_COST_SAPPHIRE 					= new Dictionary<int, int>()
	{
		{ 1, 2 }, { 2, 3 }, { 3, 5 }, { 4, 10 }, { 5, 15 }
	};
	
	/// <summary>
	/// Index 0 is 0 for every type, and indices 1–3 rise by 5. CAPITAL and STRONGHOLD share 15, 20,
	/// 25, while GOLD and STONE share 5, 10, 15.
	/// </summary>
	public static readonly Dictionary<FORTRESS_TYPE, float[]> FORTRESS_DAMAGE_REDUCTION = new Dictionary<FORTRESS_TYPE, float[]>()
	{
		{ FORTRESS_TYPE.CAPITAL, new float[]{ 0, 15f, 20f, 25f } }, { FORTRESS_TYPE.GOLD, new float[]{ 0, 5f, 10f, 15f } }, { FORTRESS_TYPE.SPECIAL, new float[]{ 0, 10f, 15f, 20f } }, { FORTRESS_TYPE.STONE, new float[]{ 0, 5f, 10f, 15f } }, { FORTRESS_TYPE.STRONGHOLD, new float[]{ 0, 15f, 20f, 25f } }
	};
	
	/// <summary>
	/// These ids line up with the ANIMATION_AILMENTS_ names above: 1 poison, 2 silence and 3 stun.
	/// </summary>
	public const int AILMENTS_POISON = 1;
	public const int AILMENTS_SILENCE = 2;
	public const int AILMENTS_STUN = 3;
	
	/// <summary>
	/// These are bracketed hex colour tags placed into text. COLOR_DEFAULT_TEXT is white.
	/// </summary>
	public const string COLOR_UPGRADE_TEXT = "[00FB10]";
	public const string COLOR_DOWNGRADE_TEXT = "[FB1000]";
	public const string COLOR_DEFAULT_TEXT = "[FFFFFF]";
	
	/// <summary>
	/// FLAG_TINT_COLOR, TEXT_TINT_COLOR and PLAYER_NAME each have five entries and line up by
	/// index: 0 is NEUTRAL, 1 is PLAYER and 2–4 are the three brigades. A new side needs an entry
	/// in all three. The neutral flag tint has alpha 0.
	/// </summary>
	public static readonly Color[] FLAG_TINT_COLOR = new Color[]
	{
		new Color ( 0f, 0f, 0f, 0f ),								//Neutral
		new Color ( 0.2901961f, 0.44313726f, 0.91764706f, 1f ),		//light blue
		new Color ( 1f, 0f, 0f, 1f ),								//red
		new Color ( 0f, 1f, 0f, 1f ),								//green
		new Color ( 1f, 1f, 0f, 1f ),								//yellow
	};
	
	public static readonly string[] TEXT_TINT_COLOR = new string[]
	{
		"[9C9C9C]",
		"[0078CC]",
		"[D42525]",
		"[1CBC2A]",
		"[CCA800]"
		
	};
	
	/// <summary>
	/// Index 1 is the local player, so owner indices elsewhere must use this same 0–4 order.
	/// </summary>
	public static readonly string[] PLAYER_NAME = new string[]
	{
		"NEUTRAL",
		"PLAYER",
		"RED BRIGADE",
		"GREEN BRIGADE",
		"YELLOW BRIGADE"
	};

	/// <summary>
	/// The keys are the same eleven hero ids as DATA_HERO. Some texts hold "\n", which forces a
	/// line break where the text is shown.
	/// </summary>
	public static readonly Dictionary<int, string> HERO_PROFILE = new Dictionary<int, string>()
	{
		{ 9, "A young human warrior who has a strong heart and ambition to unite all of the continents." },
		{ 10, "She was the commander of the elite army. Her strong will and loyalty to the Kingdom \nare undoubtful." },
		{ 12, "A young noble elf from the North who has her own mission to accomplish instead of winning over the war." },
		{ 11, "He is an elf prince from the West. He is trying to find his way to claim back his throne." },
		{ 13, "A reputable mercenary who had a terrible past. He led a Rebellion Army to bring down \nthe Kingdom of Aranya." },
		{ 14, "She is Erazul's loyal officer. Her ability to disguise makes her a good spy for the Rebellion Army." },
		{ 16, "High ranked mage from Jeluca Clan. He had a terrible past with Human race and dying to \nseek revenge." },
		{ 15, "She is the princess of Jeluca Clan. She had a vision about the future and fight to save her race \nfrom extinction." },
		{ 22, "A famous Bounty Hunter who is willing to do everything for the sake of golds and huge rewards." },
		{ 26, "He is a battlemage who is blessed with sixth sense. His soul stealing techniques are \nbeyond powerful." },
		{ 25, "Elvant's top ranked commander who will fight anyone who stand against his master's will. " },
	};
	
	/// <summary>
	/// These colour strings share a "^g" prefix followed by eight characters, a different format
	/// from the bracketed tags above.
	/// </summary>
	public const string COLOR_GREEN = "^g6e6f5c3f";	
	public const string COLOR_RED = "^ge55fe22f";
	public const string COLOR_BLUE = "^g5cff0aff";	
	public const string COLOR_YELLOW= "^gFeaffe6f";
	public const string COLOR_WHITE = "^gffffcccf";
	/// <summary>
	/// TEXT_MISS is the exact text of COLOR_WHITE followed by "MISS", so it carries that colour
	/// prefix on its own.
	/// </summary>
	public const string TEXT_MISS = "^gffffcccfMISS";
	
	
	/// <summary>
	/// The reward kinds are 1–5, and 0 is not used as a kind.
	/// </summary>
	public const int REWARD_GOLD = 1;
	public const int REWARD_STONE = 2;
	public const int REWARD_JEWEL = 3;
	
	public const int REWARD_ITEM = 4;
	public const int REWARD_BOX = 5;
	
	/// <summary>
	/// TARGET_NONE is 0, so a default int field reads as no target.
	/// </summary>
	public const int TARGET_NONE = 0;
	public const int TARGET_SELF = 1;			//self
	public const int TARGET_ALLIES = 2;			//allies
	public const int TARGET_ENEMY = 3;			//enemy
	public const int TARGET_ENEMIES = 4;		//enemies
	public const int TARGET_ENEMYROW = 5;		//enemies row
	public const int TARGET_ALLY = 6;			//one ally
	public const int TARGET_ENEMIES_RANDOM3 = 7;//3 random enemies
	public const int TARGET_ENEMYCOLUMN = 8;	//enemies column
	
	/// <summary>
	/// EFFECT_NONE is 0. EFFECT_HP (1) and EFFECT_HEAL (18) are different numbers, so a check for
	/// one does not match the other.
	/// </summary>
	public const int EFFECT_NONE = 0;
	public const int EFFECT_HP = 1;				//heal
	public const int EFFECT_AP = 2;				//energy
	public const int EFFECT_CURE = 3;			//cure ailments
	public const int EFFECT_STUN = 4;			//stun
	public const int EFFECT_DMG = 5;
	public const int EFFECT_ATKUP = 6;
	public const int EFFECT_REGEN_HP =7;
	public const int EFFECT_COUNTER = 8;
	public const int EFFECT_POISON = 9;
	public const int EFFECT_ACCUP = 10;
	public const int EFFECT_SILENCE = 11;
	public const int EFFECT_CRUP = 12;
	public const int EFFECT_CDUP = 13;
	public const int EFFECT_EVAUP = 14;
	public const int EFFECT_DRAINHP = 15;
	public const int EFFECT_AILMENT = 16;
	public const int EFFECT_DEFENSE = 17;
	public const int EFFECT_HEAL = 18;

	/// <summary>
	/// This is a value type, so copies are independent. default(MapRequirement) has stage 0, which
	/// is TUTORIAL, and victoryCount 0, the same as the TUTORIAL entry in MAP_UNLOCK_REQUIREMENT.
	/// </summary>
	public struct MapRequirement{
		public STAGES stage;
		public int victoryCount;
		
		public MapRequirement( STAGES stage, int count ){
			this.stage = stage;
			victoryCount = count;
		}
	}

	/// <summary>
	/// The numbering is shared with int-keyed tables: MAP_FILE_NAME and HANDICAPS use 1–13 for
	/// STAGE1–BOSS1, and DUNGEON is 99, the same as REGION.DUNGEON and the dungeon key in
	/// BACKGROUND_FILENAME.
	/// </summary>
	public enum STAGES{
		TUTORIAL = 0,
		STAGE1 = 1,
		STAGE2 = 2,
		STAGE3 = 3,
		STAGE4 = 4,
		STAGE5 = 5,
		STAGE6 = 6,
		STAGE7 = 7,
		STAGE8 = 8,
		STAGE9 = 9,
		STAGE10 = 10,
		STAGE11 = 11,
		STAGE12 = 12,
		BOSS1 = 13,
		DUNGEON = 99,
	}
	
	/// <summary>
	/// Values 1–4 match WEATHER_REGION_NAME and the first four BACKGROUND_FILENAME keys. DUNGEON
	/// (99) and PVP (100) appear only in BACKGROUND_FILENAME.
	/// </summary>
	public enum REGION{
		GRASSLAND = 1,
		VOLCANO = 2,
		ARCTIC = 3,
		DARK = 4,
		DUNGEON = 99,
		PVP = 100
	}
	
	/// <summary>
	/// These values are the same numbers as WEATHER_ACID, WEATHER_METEOR, WEATHER_BLIZZARD and
	/// WEATHER_MIST, so casting between the enum and those ints keeps the meaning.
	/// </summary>
	public enum WEATHER{
		RAIN = 1,
		METEOR = 2,
		BLIZZARD = 3,
		MIST = 4,
	}	
	// Meteors hit for a fixed damage range and bring no ailment (WeatherMeteorAnimation).
	public enum WEATHER_TYPES{ FIXED = (int)WEATHER.METEOR }
	
	/// <summary>
	/// QUEST starts at 5, so the values 0–4 are not members.
	/// </summary>
	public enum QUEST{
		DRAKE = 5,
		GOAT = 6,
		MANTIS = 7
	}
	
	/// <summary>
	/// The ids run 1–11 with no gaps, and no member has the value 0.
	/// </summary>
	public enum ITEM_ID{
		HP_POT_1 = 1,
		HP_POT_2 = 2,
		HP_POT_3 = 3,
		SERPENT_POT = 4,
		AP_POT_1 = 5,
		AP_POT_2 = 6,
		AP_POT_3 = 7,
		HONEY = 8,
		DJAMU = 9,
		GINSENG = 10,
		RED_FRUIT_OIL = 11
	}	
	// Older names for the ITEM_ID values in the dungeon's item kit (SelectUnitDungeonController).
	public enum EQUIPMENT{
		/// <summary>
		/// Each EQUIPMENT member takes its number from an ITEM_ID member, so renumbering ITEM_ID
		/// renumbers EQUIPMENT as well. For example, MIXED is 9 because DJAMU is 9.
		/// </summary>
		SWORD = (int)ITEM_ID.HP_POT_1, BOW = (int)ITEM_ID.HP_POT_2, SPEAR = (int)ITEM_ID.HP_POT_3,
		LEATHER = (int)ITEM_ID.AP_POT_1, CHAINMAIL = (int)ITEM_ID.AP_POT_2, PLATE = (int)ITEM_ID.AP_POT_3,
		WHITE = (int)ITEM_ID.HONEY, RED = (int)ITEM_ID.RED_FRUIT_OIL, MIXED = (int)ITEM_ID.DJAMU,
		GABEDA = (int)ITEM_ID.SERPENT_POT, AXE = (int)ITEM_ID.GINSENG
	}
	
	/// <summary>
	/// Every value is set explicitly, so the written order (BOOMERANGER 19 before GIGA_GOAT 18) has
	/// no effect. These numbers are the int keys used by UNIT_COST, SPLASH_NAME, DATA_HERO and the
	/// upgrade tables.
	/// </summary>
	public enum UNIT_ID{
		KNIGHT = 1,
		ARCHER = 2,
		MAGE = 3,
		THIEF = 4,
		BRAWLER = 5,
		HARPOON = 6,
		SPELLBLADE = 7,
		ASSASSIN = 8,
		LEVANTI = 9,
		NOISTRA = 10,
		VAUGLIN = 11,
		REMIELLZ = 12,
		ERAZUL = 13,
		ANDVARIE = 14,
		TALENANDT = 15,
		AZKAM = 16,
		THUG = 17,
		BOOMERANGER = 19,
		GIGA_GOAT = 18,
		KING_MANTIS = 20,
		FALLEN_DRAGON = 21,
		ELUNETH = 22,
		DUELIST = 23,
		ELVANT = 24,
		ANTHARA = 25,
		AMDIER = 26,
		DARK_VALKYRIE = 27,
	}
	
	/// <summary>
	/// The ids run 1–44 with no gaps. The last two lines are indented with spaces rather than tabs,
	/// which does not affect the values.
	/// </summary>
	public enum SKILL_ID{
		SWORD_RUSH = 1,
		LETHAL_FOCUS = 2,
		ARCANE_SHIELD = 3,
		TURBULENCE = 4,
		SWORD_SMASH = 5,
		HEAL = 6,
		ARROW_VULCAN = 7,
		ARROW_STORM = 8,
		POISON_ARROW = 9,
		BLINDING_BLOW = 10,
		HAWK_SPIRITS = 11,
		FATAL_SHOT = 12,
		THUNDERSTORM = 13,
		OUJA_FIELD = 14,
		RESTORATION = 15,
		CARDINAL_BLESSING = 16,
		DEATHBLOW = 17,
		ANCHOR_RAM = 18,
		DEMONIC_VISION = 19,
		SHADOW_BLADE = 20,
		MOONLIGHT_WALK = 21,
		IMPULSE = 22,
		BLOOD_FANG = 23,
		FORBIDDEN_ADRENALINE = 24,
		HAMMER_FALL = 25,
		DEADLY_SWEEP = 26,
		BOOMERANG_BASH = 27,
		DRAGON_BREATH = 28,
		BLINDFUL_RAM = 29,
		KILLER_INSTINCT = 30,
		BATTLE_ROAR = 31,
		SAVAGERY = 32,
		SOUL_BREAKER = 33,
		SOUL_FEEDING = 34,
		FROST_CLAW = 35,
		DYLAN_BLESSING = 36,
		WIND_FURY = 37,
		CANNIBALISM = 38,
		RIPOSTE = 39,
		FEINT = 40,
		DARK_FLARE = 41,
		MASSACRE = 42,
        CRUSHING_BLOW = 43,
        DARK_LOTUS = 44
	}
}
