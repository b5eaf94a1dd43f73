using UnityEngine;

/// <summary>
/// Gold and stone. The text form is "gold,stone", free of the separators of the save formats
/// around it ('ª', '∞', '|', '$', '^', '%', '#' and the "&lt;/..&gt;" tags).
/// </summary>
public struct Resource
{
	public int gold;
	public int stone;

	public Resource(int gold, int stone)
	{
		this.gold = gold;
		this.stone = stone;
	}

	public static bool BiggerOrEqualThan(Resource have, Resource cost)
	{
		return have.gold >= cost.gold && have.stone >= cost.stone;
	}

	public static Resource operator +(Resource a, Resource b)
	{
		return new Resource(a.gold + b.gold, a.stone + b.stone);
	}

	public static Resource operator -(Resource a, Resource b)
	{
		return new Resource(a.gold - b.gold, a.stone - b.stone);
	}

	/// <summary>
	/// Each part is floored, as LeprechaunController shows a boosted income.
	/// </summary>
	public static Resource operator *(Resource a, float multiplier)
	{
		return new Resource(Mathf.FloorToInt(a.gold * multiplier), Mathf.FloorToInt(a.stone * multiplier));
	}

	public override string ToString()
	{
		return gold + "," + stone;
	}

	public static Resource Parse(string s)
	{
		string[] raw = s.Split(',');
		return new Resource(int.Parse(raw[0]), int.Parse(raw[1]));
	}
}
