/*
 * Reports a click as slot index 0 or 1 through ButtonPressed, which the skirmish controller uses
 * to clear that slot.
 */
using UnityEngine;

public class SelectHeroSkirmishUnassignButton : MonoBehaviour {
	public enum INDEX {
		SELECTED_1, SELECTED_2
	}

	public INDEX index;

	public static event System.Action<int> ButtonPressed;

	void Start() {
	}

	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed((int)index);
		}
	}
}
