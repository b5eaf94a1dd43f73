/*
 * Finds the input controller on start and switches it to the ACTION state when clicked.
 */
using UnityEngine;

public class ButtonCloseSkill : MonoBehaviour {
	private InGameInputController input;

	// Use this for initialization
	void Start () {
		input = FindObjectOfType (typeof(InGameInputController)) as InGameInputController;
	}
	
	void OnClick () {
		input.ChangeState (InGameInputController.STATE.ACTION);
	}
}
