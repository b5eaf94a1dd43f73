/// <summary>
/// One effect of a skill level or of an item: ID is the effect kind (ZenvonixConstants.EFFECT_*),
/// Target an INGAME_TARGET mode. A struct, since ZenvonixData fills new arrays of it in place.
/// </summary>
public struct EffectData
{
	public int ID;
	public int Target;
	public float Value;
	public float Value2;
}
