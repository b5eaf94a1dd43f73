/*
 * Raises a static ButtonPressed event carrying this button's DIRECTION when clicked, then plays
 * the in-game command sound even when nothing is subscribed.
 */
using UnityEngine;

public class SelectUnitNavigateButton : MonoBehaviour {
    public enum DIRECTION {
        UP,
        DOWN,
    }

    public static event System.Action<DIRECTION> ButtonPressed;
    public DIRECTION direction;

    private void Start () {
    
    }

    private void OnClick () {
        if (ButtonPressed != null) {
            ButtonPressed(direction);
        }
        AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
    }
}
