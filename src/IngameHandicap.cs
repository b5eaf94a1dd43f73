/*
 * Stores seven float values named after a unit's stats (health, AP, damage, accuracy, evasion,
 * critical rate and critical damage), set only in the constructor and read-only afterwards.
 */
using UnityEngine;

public class IngameHandicap 
{
	#region Local_Variable
	private float health;
	private float ap;
	private float damage;
	private float acc;
	private float eva;
	private float cr;
	private float cd;

	#endregion
	
	#region Constructor
	/// <summary>
	/// Arguments map in order to health, ap, damage, acc, eva, cr and cd.
	/// </summary>
	public IngameHandicap(float health, float ap, float damage, float acc, float eva, float cr, float cd)
	{
		this.health = health;
		this.ap = ap;
		this.damage = damage;
		this.acc = acc;
		this.eva = eva;
		this.cr = cr;
		this.cd = cd;
	}

	#endregion
	#region Property

	public float Health { get { return health; } }
	public float AP { get { return ap; } }
	public float Damage { get { return damage; } }
	public float Acc { get { return acc; } }
	public float Eva { get { return eva; } }
	public float CR { get { return cr; } }
	public float CD { get { return cd; } }

	#endregion
}
