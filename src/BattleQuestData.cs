/// <summary>
/// One row of "DB - BattleQuestDB": the enemy unit ids and the rewards.
/// </summary>
public class BattleQuestData
{
	public int ID;
	public string Name;
	public int[] Enemies;
	public BattleReward[] Reward;
	public bool Repeatable;
	public int Region;
}
