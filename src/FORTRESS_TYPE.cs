/// <summary>
/// Kind of a fortress on the world map. Saved as its number (Communicator), so the order is fixed.
/// </summary>
public enum FORTRESS_TYPE
{
	CAPITAL,
	GOLD,
	STONE,
	SPECIAL,
	STRONGHOLD
}
