/*
 * A click asks the inventory controller, located once in Start, to return input to the none state.
 */
using UnityEngine;

public class InGameInventoryCloseButton : MonoBehaviour {
	private InGameInventoryController inventory;

	// Use this for initialization
	void Start () {
		// Takes the first active InGameInventoryController in the scene; OnClick depends on Start
		// having run first.
		inventory = FindObjectOfType<InGameInventoryController>();
	}
	
	void OnClick () {
		inventory.SetToNoneState();
	}
}
