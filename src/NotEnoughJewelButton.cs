/*
 * A click raises the static ButtonPressed event with the action set on this button, either closing
 * the prompt or going to the store.
 */
using UnityEngine;

public class NotEnoughJewelButton : MonoBehaviour {

	public enum ACTION {
		CLOSE,
		GO_TO_STORE,
	}

	public static event System.Action<ACTION> ButtonPressed;

	public ACTION action;

	private void Start() {

	}

	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed(action);
		}
	}

}
