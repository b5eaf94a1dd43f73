/*
 * Stores one hero's id, equipment id, death count and remaining lives, and converts them to and
 * from a '%'-joined string. ReviveCost indexes a cost table by death count and falls back to a
 * fixed maximum past the table's end.
 */
using UnityEngine;

public struct HeroPair
{
	public int heroID;
	public int equipID;
	public int deathCount;
	public int life;
	
	public HeroPair(int hero, int equip, int count) { heroID = hero; equipID = equip; deathCount = count; life = 3; }
	public HeroPair(int hero, int equip, int count, int lives) { heroID = hero; equipID = equip; deathCount = count; life = lives; }

	public bool IsDead() { return life <= 0; }
	public Resource ReviveCost 
	{ 
		get 
		{ 
			// With a four-entry table, death counts 0 to 3 index it and 4 or more return the
			// maximum cost.
			if(deathCount > ZenvonixConstants.HERO_REVIVE_COST.Length - 1)
			{
				return ZenvonixConstants.HERO_REVIVE_COST_MAX;
			}
			else
			{
				return ZenvonixConstants.HERO_REVIVE_COST[deathCount]; 
			}
		}
	}

	public override string ToString()
	{
		return string.Format(@"{0}%{1}%{2}%{3}", new object[] { heroID, equipID, deathCount, life });
	}
	
	public static HeroPair Parse(string data)
	{
		string[] split = data.Split('%');
		return new HeroPair(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]));
	}
}
