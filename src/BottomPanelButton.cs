/*
 * On click, raises ButtonPressed with this button's action, which can only be HIDE.
 */
using UnityEngine;

public class BottomPanelButton : MonoBehaviour {
	public static event System.Action<ACTION> ButtonPressed;
	
	public ACTION action;
	
	private void Start() {
		
	}
	
	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed(action);
		}
	}
	
	public enum ACTION {
		HIDE,
	}
}
