/*
 * A click raises the static Pressed event, shared by every instance, if subscribed.
 */
using UnityEngine;

public class ConfirmShowButton : MonoBehaviour {

	public static event System.Action Pressed;

	void OnClick() {
		if (Pressed != null) {
			Pressed();
		}
	}
}
