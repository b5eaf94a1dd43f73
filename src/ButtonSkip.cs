/*
 * Skip button that calls the input controller's Skip and plays a command sound, and accepts clicks
 * only while the input state is NONE, ACTION or TARGETING.
 */
using UnityEngine;

public class ButtonSkip : ButtonInGame {
    void OnClick() {
        inputController.Skip ();
		AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
    }

    protected override void StateChangedHandler (InGameInputController.STATE state) {
        switch (state) {
        case InGameInputController.STATE.NONE :
        case InGameInputController.STATE.ACTION :
        case InGameInputController.STATE.TARGETING :
            GetComponent<Collider>().enabled = true;
            break;

        default :
            GetComponent<Collider>().enabled = false;
            break;
        }
    }
}
