/*
 * A click sets the saved new-fusion flag in Data, writing it only when it is not already set.
 */
using UnityEngine;

public class NewFusionNotifButton : MonoBehaviour {

	private void Start() {

	}

	private void OnClick() {
		if (!Data.LoadNewFusion()) {
			Data.SaveNewFusion();
		}
	}

}
