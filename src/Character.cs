/*
 * Builds a unit from its id and level by copying that level's row of stats from
 * ZenvonixData.UnitDictionary, plus fixed per-unit values such as type, skills and deploy cost.
 * Every constructor that receives an id of at least 1 ends in UpdateStatus, the only place stats
 * are filled. ToString and Parse form an 'id|level|skill1|skill2' round trip used inside battle
 * result strings.
 */
using UnityEngine;

/// <summary>
/// Unit instance. Stats come from ZenvonixData level tables, and only id, level and skill levels are
/// serialized.
/// </summary>
public class Character 
{
	#region Local_Variable
	private int id;
	private int maxHealth;
	private int maxAP;
	private float damage;
	private float acc;
	private float eva;
	private float cr;
	private float cd;
	private int apRegen;
	private int type;
	private int skill1;
	private int skill2;
	private int skill1Level;
	private int skill2Level;
	private int level;
	private string portraitName;
	private string projectileName;
	private int category;
	private int deployCost;
	#endregion

	#region Constructor

	public Character()
	{
	}

	/// <summary>
	/// An id below 1 only logs, and the object keeps default values, with id 0 and no stats.
	/// </summary>
	public Character(int id, int level)
	{
		if (id >= 1)
		{
			this.id = id;
			this.level = level;
			// Both skills start at level 1 when no skill levels are given.
			this.skill1Level = 1;
			this.skill2Level = 1;
			UpdateStatus(id, level);	
		}
		else
		{
			Debug.Log("Invalid Character ID");
		}
	}

	public Character(int id, int level, int skill1Level, int skill2Level)
	{
		if (id >= 1)
		{
			this.id = id;
			this.level = level;
			this.skill1Level = skill1Level;
			this.skill2Level = skill2Level;
			UpdateStatus(id, level);	
		}
		else
		{
			Debug.Log("Invalid Character ID");
		}
	}
	
	public Character(int id, Ruler ruler)
	{
		if (id >= 1)
		{
			this.id = id;

			// assume that ID is defined from ruler
			level = ruler.GetCurrentUnitLevel(id);
			skill1Level = ruler.GetCurrentSkill1Level(id);
			skill2Level = ruler.GetCurrentSkill2Level(id);
			UpdateStatus(id, level);		
		}
		else
		{
			Debug.Log("Invalid Character ID");
		}
	}
	#endregion

	#region Properties

	public int ID
	{
		get { return id; }
	}
	
	public float MaxHealth
	{
		get { return maxHealth; }
	}
	
	public float Damage
	{
		get { return damage; }
	}
	
	public int MaxAP
	{
		get { return maxAP; }
	}

	public int Type
	{
		get { return type; }
	}

	public int Skill1
	{
		get { return skill1; }
	}

	public int Skill2
	{
		get { return skill2; }
	}

	public int Skill1Level
	{
		get { return skill1Level; }
		set { skill1Level = value; }
	}
	
	public int Skill2Level
	{
		get { return skill2Level; }
		set { skill2Level = value; }
	}

	public int Level
	{
		get { return level; }
	}

	public float Accuracy
	{
		get { return acc; }
	}
	
	public float Evasion
	{
		get { return eva; }
	}

	public float CriticalRate
	{
		get { return cr; }
	}
	
	public float CriticalDamage
	{
		get { return cd; }
	}

	public int APRegen
	{
		get { return apRegen; }
	}

	public string PortraitName
	{
		get { return portraitName; }
	}
	
	public string ProjectileName
	{
		get { return projectileName; }
	}

	public int Category
	{
		get { return category; }
	}

	public int DeployCost
	{
		get { return deployCost; }
	}

	public bool IsHero
	{
		get { return category == 2; }
	}

	#endregion
	/// <summary>
	/// Stat tables are indexed by level - 1, so level 1 reads element 0, and level must be at least
	/// 1 and no greater than the table length. A missing id throws KeyNotFoundException.
	/// </summary>
	private void UpdateStatus(int id, int level)
	{
		UnitData unit = ZenvonixData.UnitDictionary[id];
		maxHealth = unit.HP[level - 1];
		maxAP = unit.AP[level - 1];
		damage = unit.DMG[level - 1];   
		acc = unit.Acc[level - 1];
		eva = unit.Eva[level - 1];
		cr = unit.CritRate[level - 1];
		cd = unit.CritDMG[level - 1];
		apRegen = unit.APRegen;
		type = unit.Type;
		skill1 = unit.Skill1;
		skill2 = unit.Skill2;
		category = unit.Category;
		deployCost = unit.DeployCost;
		portraitName = unit.Name;
		// Ids 2, 11 and 12 get the arrow projectile, and every other id gets the mage projectile.
		switch (id)
		{
		case 11:
		case 12:
		case 2:
			projectileName = "ArrowProjectile";
			break;
		default:
			projectileName = "MageProjectile";
			break;
		}
	}

	public override string ToString()
	{
		string c_copy = id + "|" + level + "|" + skill1Level + "|" + skill2Level;
		
		return c_copy;

	}

	/// <summary>
	/// An empty string yields null, which is how empty slots in battle result lists are read back.
	/// Otherwise four integer fields are required, and an id below 1 still returns a non-null
	/// Character with id 0.
	/// </summary>
	public static Character Parse(string data)
	{
		if (data != string.Empty) {
						char[] delimiter = new char[]{'|'};
						string[] buffer = data.Split (delimiter);
						Character tempChar = new Character (	int.Parse (buffer [0]),
															int.Parse (buffer [1]), 
															int.Parse (buffer [2]), 
															int.Parse (buffer [3]));
	
						return tempChar;
				} else
						return null;
	}
}
