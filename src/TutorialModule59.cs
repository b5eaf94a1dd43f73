/*
 * When the tutorial reaches this module's ID, the step locks the in-game input controller and
 * hides itself at once. Hiding raises the finished event, turns input back on and clears the hand
 * pointers.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule59 : TutorialModule {

	private bool isShown;
	private InGameInputController input;

	public BattlePosition pos;
	public Camera mainCam;

	protected override IEnumerator StartShowing() {
		input = FindObjectOfType<InGameInputController>();
		// Input stays locked until StartHiding runs. StartHiding uses the controller found here,
		// so StartShowing must run first.
		input.IsInputEnabled = false;

		Hide();
		yield break;
	}

	protected override IEnumerator StartHiding() {
		isShown = false;
		ThrowFinishedEvent();

		if (isShown) {
			yield return null;
		}

		input.IsInputEnabled = true;
		HandPointersController.Hide();
	}

	/// <summary>
	/// Only this module's own ID shows the step; any other ID is ignored.
	/// </summary>
	protected override void HandleModuleChanged(int module) {
		if (module == moduleID) {
			Show();
		}
	}

	private IEnumerator EnableInput() {
		bool pressed = false;
		int layerMask = 1 << LayerMask.NameToLayer("Character");

		while (isShown) {
			if (Input.GetMouseButtonDown(0)) {
				pressed = true;
			} else if (pressed && Input.GetMouseButtonUp(0)) {
				RaycastHit hit;

				if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500f, layerMask)) {
					InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();

					if (chara == pos.Character) {
						input.SelectedTarget = chara;
						yield return input.UseItemRoutine();
						Hide();
					}
				}
			}

			yield return null;
		}
	}
}
