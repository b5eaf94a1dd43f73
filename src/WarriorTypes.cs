/// <summary>
/// Unit range types, compared with the int Character.Type.
/// </summary>
public static class WarriorTypes
{
	public const int Melee = ZenvonixConstants.UNIT_TYPE_MELEE;
	public const int Ranged = ZenvonixConstants.UNIT_TYPE_RANGED;
}
