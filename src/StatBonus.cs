/// <summary>
/// Sum of a character's active buffs.
/// </summary>
public class StatBonus
{
	public int HP;
	public int AP;
	public int atk;
	public int regenHP;
	public int regenAP;
	public float acc;
	public float eva;
	public float cr;
	public float cd;
}
