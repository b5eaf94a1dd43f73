/*
 * Returns the input controller to the NONE state on click and ignores state changes.
 */
using UnityEngine;

public class ButtonClose : ButtonInGame {

    protected override void StateChangedHandler(InGameInputController.STATE state) {
	}
	
	void OnClick () {
		ButtonInGame.inputController.ChangeState (InGameInputController.STATE.NONE);
	}
}
