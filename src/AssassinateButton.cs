/*
 * On click, raises Pressed with this button's action and plays SFX_Assassinate for ASSASSINATE_ON
 * or the popup-close sound otherwise.
 */
using UnityEngine;

public class AssassinateButton : MonoBehaviour {
	public static event System.Action<ACTION> Pressed;
	
	public ACTION action;
	
	private void Start() {
	}
	
	private void OnClick() {
		if (Pressed != null) {
			Pressed(action);
		}
		AzureSoundManager2D.PlaySFX(action == ACTION.ASSASSINATE_ON? "SFX_Assassinate": "SFX_PopupClose");
	}
	
	public enum ACTION {
		ASSASSINATE_ON,
		ASSASSINATE_OFF
	}
}
