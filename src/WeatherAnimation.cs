/*
 * Base class for weather effects. Start finds the BattleAnimationController once, shares it across
 * all instances, and marks this instance initialized; Play does nothing here.
 */
using UnityEngine;

public class WeatherAnimation : MonoBehaviour{
	protected bool isPlaying;
	protected static BattleAnimationController battleAnim;
	protected bool initialized;
	
	public bool IsPlaying{
		get { return isPlaying; }
	}

	protected virtual void Start () {
		if (!battleAnim) battleAnim = GameObject.FindObjectOfType<BattleAnimationController>();
		initialized = true;
	}
	
	public virtual void Play(WeatherResult weather) {
	}
}
