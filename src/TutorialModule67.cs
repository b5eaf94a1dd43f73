/*
 * This world-map step waits 0.1 s, then waits for the turn transition animation and any
 * notification to finish. It then shows `root` and, after a further 2 s, accepts a tap anywhere to
 * finish.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule67 : TutorialModule {

	public GameObject root;

	private bool isShown;
	private WorldController world;
	private TurnTransitionController turn;

	protected override IEnumerator StartShowing() {
		world = FindObjectOfType<WorldController>();
		turn = FindObjectOfType<TurnTransitionController>();

		yield return new WaitForSeconds(0.1f);

		while (turn.IsAnimating) {
			yield return null;
		}

		while (world.IsShowingNotif) {
			yield return null;
		}

		root.SetActive(true);
		isShown = true;
		
		yield return new WaitForSeconds(2f);

		StartCoroutine(EnableInput());

		yield return null;
	}
	
	protected override IEnumerator StartHiding() {
		root.SetActive(false);
		isShown = false;
		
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

		while (isShown) {
			if (Input.GetMouseButtonDown(0)) {
				pressed = true;
			} else if (pressed && Input.GetMouseButtonUp(0)) {
				// Any press followed by a release finishes the step; no raycast is made. Hide is
				// awaited, so the loop exits once isShown is false.
				ThrowFinishedEvent();
				yield return Hide();
			}

			yield return null;
		}
	}
}
