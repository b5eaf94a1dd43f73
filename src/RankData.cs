/// <summary>
/// One row of "DB - RankDB".
/// </summary>
public class RankData
{
	public int ID;
	public string TitleName;
	public RankBonus Bonus;
	public int RequiredEXP;
}
