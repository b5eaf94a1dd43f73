/// <summary>
/// ZenvonixSounds' older names for unit ids 1 to 21, matched by the sounds each carries (sword, bow,
/// magic, knife, blunt, axe, boomerang, goat, mantis, dragon).
/// </summary>
public static class JOBS
{
	/// <summary>
	/// Each value is the integer of a UNIT_ID member, so these compare directly with unit ids held
	/// as int; being const, the numbers are compiled into the code that uses them.
	/// </summary>
	public const int WORRIER = (int)ZenvonixConstants.UNIT_ID.LEVANTI;
	public const int INVADER = (int)ZenvonixConstants.UNIT_ID.ERAZUL;
	public const int SPY = (int)ZenvonixConstants.UNIT_ID.ANDVARIE;
	public const int SCOUT = (int)ZenvonixConstants.UNIT_ID.ARCHER;
	public const int TRACKER = (int)ZenvonixConstants.UNIT_ID.VAUGLIN;
	public const int SNIPER = (int)ZenvonixConstants.UNIT_ID.REMIELLZ;
	public const int THAUMATURGE = (int)ZenvonixConstants.UNIT_ID.MAGE;
	public const int ENCHANTER = (int)ZenvonixConstants.UNIT_ID.SPELLBLADE;
	public const int PYROMANCER = (int)ZenvonixConstants.UNIT_ID.AZKAM;
	public const int LUMINARY = (int)ZenvonixConstants.UNIT_ID.TALENANDT;
	public const int ROGUE = (int)ZenvonixConstants.UNIT_ID.THIEF;
	public const int SHADOW = (int)ZenvonixConstants.UNIT_ID.THUG;
	/// <summary>
	/// ASSASSIN and KNIGHT keep the UNIT_ID member's own name; UnitIDs.ASSASSIN is a different
	/// member (ANTHARA), so the two ASSASSIN constants are not interchangeable.
	/// </summary>
	public const int ASSASSIN = (int)ZenvonixConstants.UNIT_ID.ASSASSIN;
	public const int MAIKO = (int)ZenvonixConstants.UNIT_ID.HARPOON;
	public const int KNIGHT = (int)ZenvonixConstants.UNIT_ID.KNIGHT;
	public const int PALADIN = (int)ZenvonixConstants.UNIT_ID.NOISTRA;
	public const int BARBARIAN = (int)ZenvonixConstants.UNIT_ID.BRAWLER;
	public const int BUSHI = (int)ZenvonixConstants.UNIT_ID.BOOMERANGER;
	public const int WARCHIEF = (int)ZenvonixConstants.UNIT_ID.GIGA_GOAT;
	public const int CONJURERK = (int)ZenvonixConstants.UNIT_ID.KING_MANTIS;
	public const int QUEEN = (int)ZenvonixConstants.UNIT_ID.FALLEN_DRAGON;
}
