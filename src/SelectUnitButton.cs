/*
 * Raises a static ButtonPressed event, shared by every instance, when the button is clicked.
 */
using UnityEngine;

public class SelectUnitButton : MonoBehaviour {
    public static event System.Action ButtonPressed;

    private void Start() {
    
    }

    private void OnClick() {
        if (ButtonPressed != null) {
            ButtonPressed();
        }
    }
}
