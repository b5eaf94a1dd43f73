/*
 * A click raises the static ButtonPressed event, if anything is subscribed.
 */
using UnityEngine;

public class OpenBoxButton : MonoBehaviour {

	public static event System.Action ButtonPressed;

	private void Start() {

	}

	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed();
		}
	}

}
