using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the name and sprite of a newly unlocked unit, waits for the static press event from
/// NewUnitNotifButton, and then hides the panel. Only after the panel has faded out is the unit
/// saved as shown. The subscription to the press event is added when the wait begins and removed on
/// the first press or on destroy.
/// </summary>
public class NewUnitNotifController : MonoBehaviour {

	public UIPanel panel;
	public AzureTweener tweener;
	public UILabel label;
	public UISprite sprite;

	private bool isWaiting;

	private void Start() {

	}

	private void OnDestroy() {
		NewUnitNotifButton.Pressed -= HandlePressed;
	}

	/// <summary>
	/// Presses that arrive while no wait is running are ignored; the first press during a wait ends
	/// the wait and unsubscribes.
	/// </summary>
	private void HandlePressed() {
		if (isWaiting) {
			isWaiting = false;
			NewUnitNotifButton.Pressed -= HandlePressed;
		}
	}

	/// <summary>
	/// Run as a coroutine; the three steps run strictly in order, and the id must be a key of
	/// UnitDictionary.
	/// </summary>
	public IEnumerator StartTrigger(int id) {
		yield return StartCoroutine(StartShowing(id));
		yield return StartCoroutine(WaitInput());
		yield return StartCoroutine(StartHiding(id));
	}

	private IEnumerator StartShowing(int id) {
		// The unit's name is used both as the label text, after capitalising, and as the sprite
		// name.
		var unit = ZenvonixData.UnitDictionary[id].Name;
		label.text = HolyEmpireHelper.Capitalize(unit);
		sprite.spriteName = unit;

		float t = 0;
		float dur = tweener.Duration;
		tweener.Reset();
		panel.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX("REV3 pop up");
		tweener.Tween();
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}
	}
	private IEnumerator StartHiding(int id) {
		float t = 0;
		float dur = tweener.Duration;
		tweener.TweenBack();
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = 1 - t / dur;
			yield return null;
		}
		// Saved only after a complete fade-out, so stopping the coroutine earlier leaves the unit
		// marked as not shown.
		Data.SaveUnlockedUnitShown(id);
		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Subscribing here, not in Start, means presses count only while this prompt is waiting.
	/// </summary>
	private IEnumerator WaitInput() {
		isWaiting = true;
		NewUnitNotifButton.Pressed += HandlePressed;
		while (isWaiting) {
			yield return null;
		}
	}

}
