using UnityEngine;
using System;

/// <summary>
/// Hold to show the fortification popup (what a fortress's damage reduction does), release to hide
/// it. This popup and the WeatherInfoButton popup close each other.
/// </summary>
public class FortificationButton : MonoBehaviour {
	public static event Action Showing;
	
	/* class variables */
	public UIPanel panel;
	
	private void Start() {
		WeatherInfoButton.Showing += HandleShowing;
	}
	
	private void OnDestroy() {
		WeatherInfoButton.Showing -= HandleShowing;
	}
	
	private void HandleShowing() {
		panel.gameObject.SetActive(false);
	}
	
	private void OnPress(bool pressed) {
		if (pressed) {
			if (Showing != null) Showing();
			AzureSoundManager2D.PlaySFX("REV3 pop up");
		}
		panel.gameObject.SetActive(pressed);
	}
}
