/// <summary>
/// Stat bonus of a rank, as text "HP:0|DMG:0|EVA:0|ACC:0". A struct: callers copy a rank's bonus
/// and add to the copy, and default(RankBonus) is no bonus.
/// </summary>
public struct RankBonus
{
	public int HP;
	public int DMG;
	public float EVA;
	public float ACC;

	public RankBonus(string data)
	{
		string[] stats = data.Split('|');
		HP = int.Parse(stats[0].Split(':')[1]);
		DMG = int.Parse(stats[1].Split(':')[1]);
		EVA = float.Parse(stats[2].Split(':')[1]);
		ACC = float.Parse(stats[3].Split(':')[1]);
	}

	public override string ToString()
	{
		return "HP:" + HP + "|DMG:" + DMG + "|EVA:" + EVA + "|ACC:" + ACC;
	}
}
