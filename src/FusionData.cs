/// <summary>
/// One row of "DB - FusionDB": the equipment ids used up and the sapphire cost.
/// </summary>
public class FusionData
{
	public int ID;
	public int cost;
	public int[] requirements;
}
