/*
 * Starts meteors and tracks running sequences in playingCount, so IsPlaying stays true while any
 * targeted meteor or the random volley is active. PlayRandom swaps each random meteor with a
 * randomly picked one, then plays them in turn 0.2–0.3 s apart. The volley stops counting one such
 * pause after the last meteor starts, not when that meteor ends.
 */
using UnityEngine;
using System.Collections;

public class WeatherMeteorController : MonoBehaviour {
	public MeteorWeather[] meteors;
	public MeteorWeather[] randomMeteors;
	private int playingCount;

	public bool IsPlaying {
		get { return playingCount > 0; }
	}
	
	// Use this for initialization
	void Start () {
	}
	
	private IEnumerator StartPlaying(int index) {
		playingCount++;
		meteors[index].Play();
		
		while (meteors[index].IsPlaying) {
			yield return new WaitForSeconds(0.1f);
		}
		playingCount--;
	}
	
	public void Play(int index) {
		StartCoroutine(StartPlaying(index));
	}
	
	public void PlayRandom() {
		StartCoroutine(StartPlayingRandom());
	}
	
	private IEnumerator StartPlayingRandom() {
		playingCount++;
		
		for (int i = 0; i < randomMeteors.Length; i++) {
			MeteorWeather temp = randomMeteors[i];
			int random = AzureRNG.PickRandomIndex(randomMeteors.Length);
			
			randomMeteors[i] = randomMeteors[random];
			randomMeteors[random] = temp;
		}
		
		for (int i = 0; i < randomMeteors.Length; i++) {
			randomMeteors[i].Play();
			yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
		}
		
		playingCount--;
	}
}
