using UnityEngine;

public class PVPConfirmTeamButton : MonoBehaviour {

	public static event System.Action Pressed;

	private void Start() {

	}

	private void OnClick() {
		if (Pressed != null) {
			Pressed();
		}
	}

}
