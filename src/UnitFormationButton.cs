/*
 * Raises a static Pressed event, shared by every instance, when the button is clicked.
 */
using UnityEngine;

public class UnitFormationButton : MonoBehaviour {
    public static event System.Action Pressed;

    private void Start () {
    
    }

    private void OnClick () {
        if (Pressed != null) {
            Pressed();
        }
    }
}
