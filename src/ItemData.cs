/// <summary>
/// One row of "DB - ItemDB". EffectName is the prefab under Resources/Effects.
/// </summary>
public class ItemData
{
	public int ID;
	public string Name;
	public string Description;
	public int Price;
	public string EffectName;
	public EffectData[] Effect;
}
