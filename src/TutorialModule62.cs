/*
 * This step shows `root` and waits for the input controller to enter the TARGETING state, then
 * hides itself. Hiding unsubscribes from StateChanged, deactivates `root` and raises the finished
 * event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule62 : TutorialModule {

	public GameObject root;

	private bool isShown;
	private InGameInputController input;

	protected override IEnumerator StartShowing() {
		input = FindObjectOfType<InGameInputController>();
		
		root.SetActive(true);
		isShown = true;

		input.StateChanged += HandleStateChanged;

		yield return null;

		HandPointersController.Hide();
	}

	private void HandleStateChanged (InGameInputController.STATE obj) {
		if (obj == InGameInputController.STATE.TARGETING) {
			Hide();
		}
	}

	protected override IEnumerator StartHiding() {
		// The null check covers a hide that happens before StartShowing has found the controller.
		if (input != null) {
			input.StateChanged -= HandleStateChanged;
		}
		root.SetActive(false);
		isShown = false;

		ThrowFinishedEvent();

		if (isShown) {
			yield return null;
		}
	}
	
	protected override void HandleModuleChanged(int module) {
		if (module == moduleID) {
			Show();
		}
	}
}
