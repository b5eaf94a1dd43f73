using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The world map's round clock. Each round there is a WEATHER_OCCURENCE percent chance of weather
/// in one region of the map (the weather id is the region id); otherwise the sky is clear (0).
/// The change is shown, and WeatherChanged raised, by ShowAndUpdate at the player's next turn.
/// </summary>
[AddComponentMenu("World/ClockController")]
public class ClockController : MonoBehaviour {
	public static event Action<int> WeatherChanged;
	
	/* class variables */
	public UIPanel panel;
	public AzureTweener tweener;
	public UILabel turnLabel;
	public UISprite weatherSprite;
	
	private int turn = 1;
	private int currentWeather = ZenvonixConstants.WEATHER_NONE;
	private bool isWeatherChanged;
	private bool isEnded;
	
	public int CurrentWeather { get { return currentWeather; } }
	
	/// <summary>
	/// Stored as "turn,weather"; committed by the Data.Save of WorldController.SaveWorld.
	/// </summary>
	public void Save() {
		Data.SaveWeather(turn + "," + currentWeather, false);
	}
	
	public void Load() {
		string s = Data.LoadWeather();
		if (s != string.Empty) {
			string[] raw = s.Split(',');
			turn = int.Parse(raw[0]);
			currentWeather = int.Parse(raw[1]);
		}
	}
	
	/// <summary>
	/// Called once a round, before the player's turn starts.
	/// </summary>
	public void ProgressClock() {
		turn++;
		int weather = ZenvonixConstants.WEATHER_NONE;
		if (AzureRNG.TryChance(ZenvonixConstants.WEATHER_OCCURENCE)) {
			List<int> regions = new List<int>();
			List<Fortress> forts = WorldController.Instance.GetFortresses();
			for (int i = 0; i < forts.Count; i++) {
				if (ZenvonixConstants.WEATHER_PHENOMENON_NAME.ContainsKey(forts[i].Region) && !regions.Contains(forts[i].Region)) {
					regions.Add(forts[i].Region);
				}
			}
			if (regions.Count > 0) weather = regions[AzureRNG.PickRandomIndex(regions.Count)];
		}
		isWeatherChanged = weather != currentWeather;
		currentWeather = weather;
	}
	
	public Coroutine ShowAndUpdate() {
		return StartCoroutine(StartShowing());
	}
	
	private IEnumerator StartShowing() {
		if (isEnded) yield break;
		
		panel.gameObject.SetActive(true);
		turnLabel.text = "TUrN " + turn;
		weatherSprite.spriteName = "weather_" + currentWeather;
		tweener.Reset();
		tweener.Tween();
		while (tweener.IsTweening) yield return null;
		
		if (isWeatherChanged) {
			isWeatherChanged = false;
			List<Fortress> forts = WorldController.Instance.GetFortresses();
			for (int i = 0; i < forts.Count; i++) {
				forts[i].UpdateParticle(currentWeather);
			}
			// A clear sky is not announced: the listeners name and highlight the weather's region.
			if (currentWeather != ZenvonixConstants.WEATHER_NONE && WeatherChanged != null) {
				WeatherChanged(currentWeather);
			}
		}
		
		yield return new WaitForSeconds(1f);
		tweener.TweenBack();
		while (tweener.IsTweening) yield return null;
		panel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The campaign is over: the clock hides and stops.
	/// </summary>
	public void HandleEndShown() {
		isEnded = true;
		StopAllCoroutines();
		panel.gameObject.SetActive(false);
	}
}
