/*
 * This step points a hand at the character in `pos` and waits for the player to click that
 * character. A press, then a release over a collider on the Character layer that hits
 * `pos.Character`, does three things in the input controller: it switches to the ACTION state,
 * selects the character and steps it forward. The step then hides itself, which closes the panel
 * and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule60 : TutorialModule {

	private bool isShown;
	private InGameInputController input;

	public BattlePosition pos;
	public Camera mainCam;

	protected override IEnumerator StartShowing() {
		HandPointersController.Hide();

		input = FindObjectOfType<InGameInputController>();
		panel.gameObject.SetActive(true);
		isShown = true;

		yield return null;

		HandPointersController.ShowSingle(pos.Character);
		StartCoroutine(EnableInput());
	}

	protected override IEnumerator StartHiding() {
		panel.gameObject.SetActive(false);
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

	private IEnumerator EnableInput() {
		bool pressed = false;
		int layerMask = 1 << LayerMask.NameToLayer("Character");

		while (isShown) {
			// The controller's own input is disabled again every frame while the step is shown. It
			// is turned back on only after the loop ends, once Hide has cleared isShown.
			input.IsInputEnabled = false;

			if (Input.GetMouseButtonDown(0)) {
				pressed = true;
			} else if (pressed && Input.GetMouseButtonUp(0)) {
				RaycastHit hit;

				if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500f, layerMask)) {
					InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();

					if (chara == pos.Character) {
						input.ChangeState(InGameInputController.STATE.ACTION);
						input.SelectedCharacter = chara;
						input.SelectedCharacter.StepForward();
						Hide();
					}
				}
			}

			yield return null;
		}

		input.IsInputEnabled = true;
	}
}
