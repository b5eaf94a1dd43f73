/*
 * Holds the outcome of one attack: where it happened, damage to the target and to the attacker,
 * hit and critical flags, death flags for both sides, and the two characters involved. The
 * parameterless constructor yields a miss with zero damage and no characters.
 */
using UnityEngine;

public class AttackResult  {

	public Vector3 Location;
	public int Damage;
	public int SelfDamage;
	public bool IsHit;
	public bool IsCritical;
	public bool IsAttackerDead;
	public bool IsTargetDead;

	public InGameCharacter Attacker;
	public InGameCharacter Target;

	public AttackResult ()
	{
		Location = Vector3.zero;
		Damage = 0;
		IsHit = false;
		SelfDamage = 0;
		IsAttackerDead = false;
		IsTargetDead = false;
		IsCritical = false;
		Attacker = null;
		Target = null;
	}
	
	/// <summary>
	/// The order of the two death flags differs from the field order: isTargetDead comes before
	/// isAttackerDead.
	/// </summary>
	public AttackResult (Vector3 location, int damage, int selfDamage, bool isHit, 
	                     bool isCritical, bool isTargetDead, bool isAttackerDead, 
	                     InGameCharacter attacker, InGameCharacter target)
	{
		Location = location;
		Damage = damage;
		SelfDamage = selfDamage;
		IsHit = isHit;
		IsCritical = isCritical;
		IsTargetDead = isTargetDead;
		IsAttackerDead = isAttackerDead;
		Attacker = attacker;
		Target = target;
	}

}
