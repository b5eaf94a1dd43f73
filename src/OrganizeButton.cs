/*
 * A click raises the static ButtonClicked event with this button's configured action and then
 * plays the command sound.
 */
using UnityEngine;

public class OrganizeButton : MonoBehaviour {
	public enum ACTION {
		SHOW_OR_END,
		HIDE_CONFIRM,
		START_ORGANIZE
	}
	public ACTION action;

	public static event System.Action<ACTION> ButtonClicked;
	
	void OnClick () {
		if (ButtonClicked != null) {
			ButtonClicked(action);
		}
		AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
	}
}
