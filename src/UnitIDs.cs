/// <summary>
/// QuestEventBandit's older names for the hero ids, in the order QuestEventThief lists them.
/// </summary>
public static class UnitIDs
{
	/// <summary>
	/// Several of these share values with JOBS under other names (HATSHEPSUT and JOBS.WORRIER are
	/// both LEVANTI), while ELUNETH, ELVANT, AMDIER and ANTHARA appear only here.
	/// </summary>
	public const int HATSHEPSUT = (int)ZenvonixConstants.UNIT_ID.LEVANTI;
	public const int ANKHESENAMUN = (int)ZenvonixConstants.UNIT_ID.NOISTRA;
	public const int TUTANKHAMUN = (int)ZenvonixConstants.UNIT_ID.REMIELLZ;
	public const int EXECUTIONER = (int)ZenvonixConstants.UNIT_ID.VAUGLIN;
	public const int CHARIOT = (int)ZenvonixConstants.UNIT_ID.ERAZUL;
	public const int HORUS_DISCIPLE = (int)ZenvonixConstants.UNIT_ID.ANDVARIE;
	public const int THOTMOSE_SOLDIER = (int)ZenvonixConstants.UNIT_ID.TALENANDT;
	public const int RAMESSES_SOLDIER = (int)ZenvonixConstants.UNIT_ID.AZKAM;
	public const int INFANTRY_CONSCRIPT = (int)ZenvonixConstants.UNIT_ID.ELUNETH;
	public const int ARCHER_CONSCRIPT = (int)ZenvonixConstants.UNIT_ID.ELVANT;
	public const int ENGINEER_CONSCRIPT = (int)ZenvonixConstants.UNIT_ID.AMDIER;
	/// <summary>
	/// ASSASSIN here is ANTHARA, not UNIT_ID.ASSASSIN as in JOBS.ASSASSIN.
	/// </summary>
	public const int ASSASSIN = (int)ZenvonixConstants.UNIT_ID.ANTHARA;
}
