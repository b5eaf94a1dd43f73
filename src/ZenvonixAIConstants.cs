using UnityEngine;
using System.Collections.Generic;

public class ZenvonixAIConstants
{
	/// <summary>
	/// HP, evasion and AP readings are divided by these to put them on a 0..1 scale before scoring;
	/// larger readings are capped at 1.
	/// </summary>
	public const float HP_MAX_RELATIVE = 200f; //player's starting hp
	public const float EVA_MAX_RELATIVE = 25f; //unit's maximum evasion rate
	public const float AP_MAX_RELATIVE = 10f;  //player's starting ap
	
	/// <summary>
	/// Hit chance is on a 0..100 scale, the same scale ApproxHit returns.
	/// </summary>
	public const float MIN_HIT_FOR_ATTACK = 65f;
	/// <summary>
	/// The rebel rates used by Act are hard-coded per difficulty rather than read from this value.
	/// </summary>
	public const float AI_REBEL_RATE = 10f;  //% chance of AI not doing sensible thing in battle
	public const float AI_REVIVE_RATE = 90f; // % chance of AI to revive a unit
	public const float AI_UPGRADE_FORTRESS_RANDOM_CHANCE = 5f; // % chance of AI to upgrade fortress randomly
	public const int AI_REVIVE_RESOURCE_REMAINING = 0; // AI will not revive if resource remaining exceed this number
	public const float AI_UNIT_VARIATION = 10f; //% chance of AI to change their appointed units
	public const float AI_VS_PLAYER_AGRESIVITY = 90f;
	public const float AI_VS_AI_AGRESIVITY = 60f;
	
	////constants
	public static readonly Dictionary<int, float> UNIT_POWER_MUL = new Dictionary<int, float>
	{
		{0, 1.0f},
		{1, 1.5f},
		{2, 2.0f},
		{3, 0.35f},
		{4, 2.0f},
	};
	
	/// <summary>
	/// Picked from uniformly by GetMelee2Star, so any id added here gets an equal share.
	/// </summary>
	public static readonly List<int> UNITS_MELEE_2STAR = new List<int>()
	{
		{1},
		{4}
	};
	
	/// <summary>
	/// Picked from uniformly by GetRanged2Star; each entry has equal odds.
	/// </summary>
	public static readonly List<int> UNITS_RANGED_2STAR = new List<int>()
	{
		{2},
		{3},
	};
	
	//AI Team
	public static readonly Dictionary<int, float> FAV_FRONT_1 = new Dictionary<int, float>
	{
		{1, 40f}, //ze
		{4, 30f}, //qd
		{5, 10f}, //al
		{23,20f} //bt
	};
	/// <summary>
	/// Weights are relative and need not add up to 100; front and reserve both happen to add up to
	/// 100, back adds up to 100 as well.
	/// </summary>
	public static readonly Dictionary<int, float> FAV_BACK_1 = new Dictionary<int, float>
	{
		{2, 60f}, //bl
		{6, 30f}, //mg
		{3, 10f} //ba
	};
	/// <summary>
	/// Every unit has weight 10 except 23, which has 20, so 23 is twice as likely as any other
	/// single unit.
	/// </summary>
	public static readonly Dictionary<int, float> FAV_RESERVE_1 = new Dictionary<int, float>
	{
		{2, 10f}, //bl
		{1, 10f}, //ze
		{3, 10f}, //ba
		{4, 10f}, //qd
		{5, 10f}, //al
		{7, 10f}, //ga
		{8, 10f}, //di
		{6, 10f}, //mg
		{23,20f} //bt
	};
	/// <summary>
	/// Static field initializers run in textual order, so FAV_FRONT_1, FAV_BACK_1 and FAV_RESERVE_1
	/// must be declared above this line or null is passed in.
	/// </summary>
	public static readonly ZenvonixAITeam FAV_1 = new ZenvonixAITeam(FAV_FRONT_1, FAV_BACK_1, FAV_RESERVE_1);
	
	//List of all AI Teams
	public static readonly List<ZenvonixAITeam> FAVORITES = new List<ZenvonixAITeam>()
	{
		FAV_1
	};
	
	//UNIT SKILL USAGE WORK
	public static readonly List<int> UNIT_HAS_HEALING = new List<int>()
	{
		{3},
		{15}
	};
	
	/// <summary>
	/// Lists of unit ids that hold a healing or a stun skill.
	/// </summary>
	public static readonly List<int> UNIT_HAS_STUN = new List<int>()
	{
		{1},
		{9},
	};
	
	
	////functions
	public static int GetMelee2Star()
	{return UNITS_MELEE_2STAR[AzureRNG.PickRandomIndex(UNITS_MELEE_2STAR.Count)];}
	/// <summary>
	/// An empty list would make the index lookup throw.
	/// </summary>
	public static int GetRanged2Star()
	{return UNITS_RANGED_2STAR[AzureRNG.PickRandomIndex(UNITS_RANGED_2STAR.Count)];}
}
