/*
 * This step shows `root` until a fortress info button reports ATTACK. The handler then
 * unsubscribes itself and hides the step, which deactivates `root` and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule70 : TutorialModule {

	public GameObject root;

	private bool isShown;

	protected override IEnumerator StartShowing() {
		root.SetActive(true);
		isShown = true;
		FortressInfoButton.ButtonPressed += HandlePressed;

		yield return null;
	}

	protected override IEnumerator StartHiding() {
		root.SetActive(false);
		isShown = false;

		ThrowFinishedEvent();

		if (isShown) {
			yield return null;
		}
	}

	private void HandlePressed(FortressInfoButton.ACTION action) {
		if (action == FortressInfoButton.ACTION.ATTACK) {
			FortressInfoButton.ButtonPressed -= HandlePressed;
			Hide();
		}
	}
	
	protected override void HandleModuleChanged(int module) {
		if (module == moduleID) {
			Show();
		}
	}
}
