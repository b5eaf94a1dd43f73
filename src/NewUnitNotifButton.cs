/*
 * A click raises the static Pressed event, if anything is subscribed.
 */
using UnityEngine;

public class NewUnitNotifButton : MonoBehaviour {

	public static event System.Action Pressed;

	private void Start() {
	}

	private void OnClick() {
		if (Pressed != null) {
			Pressed();
		}
	}
}
