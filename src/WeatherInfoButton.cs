/*
 * Shows a weather popup for the current fortress while its button is held. Pressing fills in the
 * region's weather and fades the panel in. Releasing fades it out, at once if the panel is fully
 * shown, otherwise after a one second wait. Each open raises the static Showing event, and a
 * Showing event from FortificationButton closes this popup. Only Interpolate moves the shared t,
 * so reversing direction mid-animation continues from the current position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeatherInfoButton : MonoBehaviour {
	public static event System.Action Showing;

	public UIPanel panel;
	public AzureTweener tweener;
	public UIButton infoButton;

	public UILabel weather;
	public UILabel activeLabel;
	public UILabel description;
	public UISprite weatherIcon;

	private Fortress fortress;
	/// <summary>
	/// Progress of the show animation in seconds, from 0 up to the button's duration; it is kept
	/// between runs.
	/// </summary>
	private float t;

	private bool isShowing;
	private bool isInterpolating;
	private bool isFullyShown;
	private bool isWaiting;

	private ClockController clock;

	private void Start () {
		clock = FindObjectOfType<ClockController>();
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		FortificationButton.Showing += HandleShowing;
	}

	private void OnDestroy() {
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		FortificationButton.Showing -= HandleShowing;
	}

	/// <summary>
	/// Cancels any pending wait or running animation, then animates the panel towards hidden.
	/// </summary>
	void HandleShowing ()
	{
		StopAllCoroutines();
		isWaiting = false;
		isShowing = false;
		StartCoroutine(Interpolate());
	}

	private void HandleFortressChanged (Fortress fort)
	{
		fortress = fort;
	}

	private void OnPress(bool pressed) {
		if (pressed) {
			if (!isShowing) UpdateDescription();
			isShowing = true;
			isWaiting = false;
			if (!isInterpolating) {
				if (Showing != null) Showing();
				StartCoroutine(Interpolate());
			}
		}else{
			// A release before the panel is fully shown leaves it up: WaitAndUnshow waits for the
			// animation to end plus one second before hiding, and a new press cancels the wait by
			// clearing isWaiting.
			if (isFullyShown) {
				isShowing = false;
				if (!isInterpolating) {
					StartCoroutine(Interpolate());
				}
			}else{
				if (!isWaiting) StartCoroutine(WaitAndUnshow());
			}
		}
	}

	IEnumerator WaitAndUnshow() {
		isWaiting = true;
		while (isInterpolating) {
			if (!isWaiting) yield break;
			yield return null;
		}
		float wait = 0;
		while (wait < 1) {
			if (!isWaiting) yield break;
			wait += Time.deltaTime;
			yield return null;
		}
		isShowing = false;
		if (!isInterpolating) {
			StartCoroutine(Interpolate());
		}
	}
	IEnumerator Interpolate() {
		isInterpolating = true;
		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX(isShowing ? "REV3 pop up" : "SFX_PopupClose");
		float dur = infoButton.duration;
		tweener.Duration = dur;
		// The loop rechecks isShowing every frame, so a press or release during a run just
		// reverses its direction; with a duration of 0.2 and t at 0.1, alpha is 0.5.
		while ((isShowing && t < dur) || (!isShowing && t>0)) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			float targetT = isShowing ? dur : 0;
			if ( (isShowing && t > dur) || (!isShowing && t<0)) t = targetT;
			panel.alpha = t/dur;
			
			tweener.Interpolate(t);
			yield return null;
		}
		
		isFullyShown = isShowing;
		panel.gameObject.SetActive(isShowing);
		isInterpolating = false;
	}

	/// <summary>
	/// Region ids 1 to 4 have names; any other id yields NONE.
	/// </summary>
	string GetWeatherName(int id) {
		string txt = "NONE";
		switch (id) {
		case 1:
			txt = "ACID rAIN";
			break;

		case 2:
			txt = "VOLCANIC rAIN";
			break;

		case 3:
			txt = "SNOwSTOrm";
			break;

		case 4:
			txt = "mIASmA";
			break;
		}
		return txt;
	}

	string GetWeatherDescription(int id) {
		string txt = "No Effect";
		switch (id) {
		case 1:
			txt = "Poison random units in battle at random chance";
			break;
			
		case 2:
			txt = "Deal damage to random units when battling";
			break;
			
		case 3:
			txt = "Stun random units at random chance when battling";
			break;
			
		case 4:
			txt = "Silence random units in battle at random chance";
			break;
		}
		return txt;
	}

	void UpdateDescription () {
		// Needs fortress to have been set by FortressChanged first; the icon is grayed and the
		// label reads INACTIVE when the region differs from the clock's current weather.
		var isActive = fortress.Region == clock.CurrentWeather;
		weatherIcon.spriteName = "weather_"+fortress.Region;
		weatherIcon.color = isActive ? Color.white : Color.gray;
		activeLabel.text = isActive ? "ACTIVE" : "INACTIVE";
		weather.text = GetWeatherName(fortress.Region);
		description.text = GetWeatherDescription(fortress.Region);
	}
}
