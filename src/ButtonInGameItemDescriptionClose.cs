/*
 * On click, cancels the pending item in the input controller and then hides the item description,
 * passing true to Hide.
 */
using UnityEngine;

public class ButtonInGameItemDescriptionClose : MonoBehaviour {
	private InGameInputController input;
	private InGameItemDescriptionController description;
	// Use this for initialization
	void Start () {
		input = FindObjectOfType (typeof(InGameInputController)) as InGameInputController;
        description = FindObjectOfType<InGameItemDescriptionController>();
	}
	
	void OnClick () {
		input.CancelItem ();
        description.Hide(true);
	}
}
