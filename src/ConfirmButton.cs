/*
 * A click raises the static Pressed event, shared by all instances, with this button's action.
 */
using UnityEngine;

public class ConfirmButton : MonoBehaviour {

	public enum ACTION {
		PRESSED,
	}

	public static event System.Action<ACTION> Pressed;

	public ACTION action;

	void OnClick() {
		if (Pressed != null) {
			Pressed(action);
		}
	}
}
