/*
 * This step shows `root` and hides itself once the input controller reports TARGETING_SKILL.
 * Hiding unsubscribes the handler, deactivates `root` and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule65 : TutorialModule {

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
		if (obj == InGameInputController.STATE.TARGETING_SKILL) {
			Hide();
		}
	}
	
	protected override IEnumerator StartHiding() {
		// There is no null check here, so StartShowing must have set `input` before any hide.
		input.StateChanged -= HandleStateChanged;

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
