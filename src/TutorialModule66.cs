/*
 * This step waits for a click on a valid enemy and then uses the selected character's current
 * skill (SkillIndex) on it. The skill result is computed immediately. The finished event is raised
 * and the step hidden before PlayerAttack plays out, so the next step can begin while the skill
 * plays.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule66 : TutorialModule {
	
	private bool isShown;
	private InGameInputController input;
	
	public Camera mainCam;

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
		input.IsInputEnabled = false;
		bool pressed = false;
		int layerMask = 1 << LayerMask.NameToLayer("Enemy");
		
		while (isShown) {
			if (Input.GetMouseButtonDown(0)) {
				pressed = true;
			} else if (pressed && Input.GetMouseButtonUp(0)) {
				RaycastHit hit;

				if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 500f, layerMask)) {
					InGameCharacter chara = hit.collider.gameObject.GetComponent<InGameCharacter>();
					
					if (input.IsTargetValid(chara)) {
						input.SelectedTarget = chara;
						SkillResult result = input.SelectedCharacter.UseSkill(input.SelectedTarget, input.SkillIndex);

						ThrowFinishedEvent();
						Hide();

						yield return input.PlayerAttack(result);
					}
				}
			}
			
			yield return null;
		}

		// Input comes back only after PlayerAttack finishes and the next frame finds isShown
		// false.
		input.IsInputEnabled = true;
	}
}
