/*
 * This step points at the player capital and waits for a tap on `touchArea`. A mouse release whose
 * ray hits that object on the GUI layer within 100 units sets the capital as the world's target
 * fortress, shows its enemies and hides the step. Hiding moves the pointer back under `root` and
 * then raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule69 : TutorialModule {

	public GameObject root;
	public Transform pointer;

	public GameObject touchArea;
	public Camera mainCam;

	private WorldController world;
	private Fortress capital;
	private bool isShown;

	protected override void Start() {
		base.Start();
		world = FindObjectOfType<WorldController>();
	}

	protected override IEnumerator StartShowing() {
		root.SetActive(true);
		
		capital = world.GetPlayerCapital(1);
		pointer.parent = capital.transform;
		pointer.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		pointer.localPosition = new Vector3(0f, 50f, 0f);

		isShown = true;
		StartCoroutine(EnableInput());
		
		yield return null;
	}
	
	protected override IEnumerator StartHiding() {
		pointer.parent = root.transform;
		root.SetActive(false);
		isShown = false;

		if (isShown) {
			yield return null;
		}

		ThrowFinishedEvent();
	}
	
	protected override void HandleModuleChanged(int module) {
		if (module == moduleID) {
			Show();
		}
	}

	private IEnumerator EnableInput() {
		int mask = 1 << LayerMask.NameToLayer("GUI");

		while (isShown) {
			// Only the release is checked here; unlike the press-then-release loops, no earlier
			// press is required.
			if (Input.GetMouseButtonUp(0)) {
				RaycastHit hit;

				if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 100f, mask)) {
					GameObject go = hit.collider.gameObject;

					if (go == touchArea) {
						world.TargetFortress = capital;
						EnemyInfoController.ShowEnemies(capital);
						Hide();
					}
				}
			}
			
			yield return null;
		}
	}
}
