using UnityEngine;

/// <summary>
/// The overdrive bar of a battle. Only its result is used.
/// </summary>
public class ODBarController : MonoBehaviour
{
	/// <summary>
	/// Bonus of one attack: accuracy and crit rate in percent points, damage as a fraction added to 1.
	/// </summary>
	public class ODResult
	{
		public float accBonus;
		public float critRateBonus;
		public float damageBonus;

		public ODResult(float acc, float critRate, float damage)
		{
			accBonus = acc;
			critRateBonus = critRate;
			damageBonus = damage;
		}
	}
}
