/*
 * Plays a generic weather effect. It shows the weather name, plays the matching sound and the
 * particles, and after 0.9 s starts a damage animation for each affected unit not in reserve, each
 * with a random delay of 0.5–1.2 s. It waits at least 1 s, and until the particles stop, before
 * hiding the name.
 */
using UnityEngine;
using System.Collections;

public class WeatherAnimationDefault : WeatherAnimation {
	public string weatherName;
	public ParticleSystem particle;
	
	public override void Play(WeatherResult weather) {
		StartCoroutine(StartPlaying(weather));
	}
	
	private IEnumerator StartPlaying(WeatherResult weather) {
		isPlaying = true;
		
		// Start is called here in case Play runs before Unity has started this component, so
		// battleAnim is set before it is used.
		if (!initialized) Start();
		battleAnim.ShowSkillName(weatherName);
		AzureSoundManager2D.PlaySFX(weatherName);
		particle.Play();
		yield return new WaitForSeconds(0.9f);
		
		
		float duration = 1.0f;
		int currentWeather = weather.currentWeather;
		
		for (int i = 0; i < weather.affectedUnits.Count; i++) {
			float delay = Random.Range(0.5f, 1.2f);
			
			if (weather.affectedUnits[i].Position.range != BattlePosition.RANGE.RESERVE) {
				InGameCharacter unit = weather.affectedUnits[i];
				bool showAilments = (currentWeather != (int)ZenvonixConstants.WEATHER_TYPES.FIXED);
				
				battleAnim.StartCoroutine(battleAnim.PlayDamaged(unit, weather.text[unit], duration, i, delay, showAilments));
			}
		}
		
		yield return new WaitForSeconds(duration);
		
		while (particle.isPlaying)
			yield return new WaitForSeconds(0.1f);
		
		battleAnim.HideSkillName();
		isPlaying = false;
	}
}
