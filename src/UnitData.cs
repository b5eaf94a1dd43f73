/// <summary>
/// One row of "DB - UnitDB"; the stat arrays hold one value per level. Type and Category are ints,
/// so the nested holders are int constants.
/// </summary>
public class UnitData
{
	public static class TYPE
	{
		public const int SHORT = ZenvonixConstants.UNIT_TYPE_MELEE;
	}

	public static class UNIT_TYPE
	{
		public const int SHORT_ATK = ZenvonixConstants.UNIT_TYPE_MELEE;
	}

	public static class CATEGORY
	{
		// The units that unlock (ids 5 to 8); category 0 is always available.
		public const int UNIT = ZenvonixConstants.UNIT_CATEGORY_SPECIAL;
	}

	public int ID;
	public string Name;
	public int[] HP;
	public int[] AP;
	public float[] DMG;
	public float[] Acc;
	public float[] Eva;
	public float[] CritRate;
	public float[] CritDMG;
	public int APRegen;
	public int Skill1;
	public int Skill2;
	public int Category;
	public int Type;
	public int DeployCost;

	public bool HasSkill2()
	{
		return Skill2 > 0;
	}

	public bool IsHero()
	{
		return Category == ZenvonixConstants.UNIT_CATEGORY_HERO;
	}
}
