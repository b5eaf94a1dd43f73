using UnityEngine;

/// <summary>
/// A popup's OK button: a click only raises the flag that PopupNotifModule.WaitOKButton waits for.
/// </summary>
public class PopupButton : MonoBehaviour {

	public bool IsPressed { get; set; }

	void OnClick() {
		IsPressed = true;
	}
}
