/*
 * Plays one meteor strike. It resets and starts the tweener, the wind sound and the particles,
 * plays the crash sound 0.05 s before the tween's duration ends, and reports IsPlaying until the
 * particles stop.
 */
using UnityEngine;
using System.Collections;

public class MeteorWeather : MonoBehaviour {
	public AzureTweener tweener;
	public ParticleSystem particle;
	
	private bool isPlaying;
	
	public bool IsPlaying{
		get { return isPlaying; }
	}
	
	// Use this for initialization
	void Start () {
	}
	
	public void Play() {
		StartCoroutine(StartPlaying());
	}
	
	private IEnumerator StartPlaying() {
		isPlaying = true;
		
		tweener.Reset();
		
		AzureSoundManager2D.PlaySFX("MeteorWind");
		
		tweener.Tween();
		particle.Play();
		
		yield return new WaitForSeconds(tweener.duration - 0.05f);
		AzureSoundManager2D.PlaySFX("MeteorCrash");
		
		while (particle.isPlaying) {
			yield return null;
		}
		
		isPlaying = false;
	}
}
