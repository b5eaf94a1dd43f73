/// <summary>
/// One row of "DB - EquipmentDB". AtlasName is the NGUI atlas under Resources/Atlas.
/// </summary>
public class EquipmentData
{
	public int ID;
	public string Name;
	public string Description;
	public string AtlasName;
	public int Rarity;
	public int Damage;
	public int HP;
	public int AP;
	public int RegenHP;
	public int RegenAP;
	public float Evasion;
	public float Accuracy;
	public float CR;
	public float CD;
	public bool AntiStun;
	public bool AntiPoison;
	public bool AntiSilence;
}
