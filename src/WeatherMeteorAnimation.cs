/*
 * Plays the volcanic meteor weather. After showing its name, it launches the random background
 * meteors. For each affected unit not in reserve, it then fires the meteor aimed at that unit's
 * slot and starts the unit's damage animation, waiting 0.2–0.4 s between units. It hides the name
 * only when the meteor controller reports that nothing is playing.
 */
using UnityEngine;
using System.Collections;

public class WeatherMeteorAnimation : WeatherAnimation {
	public WeatherMeteorController meteorController;
	
	public override void Play(WeatherResult weather) {
		StartCoroutine(StartPlaying(weather));
	}
	
	private IEnumerator StartPlaying(WeatherResult weather) {
		isPlaying = true;
		
		if (!initialized) Start();
		
		float staggerDuration = 0.5f;
		
		int currentWeather = weather.currentWeather;
		
		battleAnim.ShowSkillName("VOLCANIC rAIN");
		yield return new WaitForSeconds(0.2f);
		
		meteorController.PlayRandom();
		
		for (int i = 0; i < weather.affectedUnits.Count; i++) {
			if (weather.affectedUnits[i].Position.range != BattlePosition.RANGE.RESERVE) {
				int idx = GetIndex(weather.affectedUnits[i].Position);
				meteorController.Play(idx);
				
				InGameCharacter unit = weather.affectedUnits[i];
				bool showAilments = (currentWeather != (int)ZenvonixConstants.WEATHER_TYPES.FIXED);
				
				battleAnim.StartCoroutine(battleAnim.PlayDamaged(unit, weather.text[unit], staggerDuration, i, 0.28f, showAilments));
			}
			
			float delay = Random.Range(0.2f, 0.4f);
			yield return new WaitForSeconds(delay);
		}
		
		while (meteorController.IsPlaying) {
			yield return new WaitForSeconds(0.1f);
		}
		battleAnim.HideSkillName();
		isPlaying = false;
	}
	
	private int GetIndex(BattlePosition pos) {
		int value = 0;
		
		// Maps a position to a meteor slot from 0 to 7: an ally above y 0 is 0 and below is 1,
		// enemies are 4 and 5, and 2 is added when Range is not 0. For example, an enemy below the
		// line at a nonzero range gives 5 + 2 = 7.
		if (pos.transform.position.y > 0) value = pos.Character.isEnemy? 4: 0;
		else value = pos.Character.isEnemy? 5: 1;
		value += pos.Range == 0? 0: 2;
		
		return value;
	}
}
