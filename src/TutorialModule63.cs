/*
 * This step waits for the player to click a valid enemy and then performs a real attack through
 * the input controller. A press, then a release over a collider on the Enemy layer, is checked
 * with IsTargetValid. On success the step hides `top`, resolves the attack, starts its playback,
 * moves the state to BATTLE, and hides itself only after playback ends.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule63 : TutorialModule {
	
	private bool isShown;
	private InGameInputController input;
	
	public Camera mainCam;
	public GameObject top;

	protected override IEnumerator StartShowing() {
		input = FindObjectOfType<InGameInputController>();
		panel.gameObject.SetActive(true);
		isShown = true;
		
		yield return null;
		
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
		int layerMask = 1 << LayerMask.NameToLayer("Enemy");
		
		while (isShown) {
			input.IsInputEnabled = false;
			
			if (Input.GetMouseButtonDown(0)) {
				pressed = true;
			} else if (pressed && Input.GetMouseButtonUp(0)) {
				RaycastHit hit;
				
				if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500f, layerMask)) {
					InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();
					
					if (input.IsTargetValid(chara)) {
						top.SetActive(false);
						input.SelectedTarget = chara;

						AttackResult result = input.SelectedCharacter.Attack(input.SelectedTarget);
						Coroutine routine = input.PlayerAttack(result);

						// The state switches to BATTLE after PlayerAttack has started but before
						// the step waits on it.
						input.ChangeState(InGameInputController.STATE.BATTLE);
						yield return routine;
						
						Hide();
					}
				}
			}
			
			yield return null;
		}

		input.IsInputEnabled = true;
	}
}
