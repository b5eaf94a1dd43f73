/*
 * Raises a static Pressed event, shared by all instances, with this button's ACTION when clicked,
 * and plays a sound chosen by that action.
 */
using UnityEngine;

public class ScoutButton : MonoBehaviour {
    public enum ACTION {
        SCOUT_ON,
        SCOUT_OFF,
    }
    public static event System.Action<ACTION> Pressed;

    public ACTION action;

    private void Start() {
    
    }

    private void OnClick() {
        if (Pressed != null) {
            Pressed(action);
        }
        
        AzureSoundManager2D.PlaySFX(action == ACTION.SCOUT_ON ? "SFX_Scout" : "SFX_PopupClose");
    }
}
