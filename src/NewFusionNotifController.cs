/*
 * Hides this notification once Data reports the new-fusion flag, checking on first start and again
 * each time the object is enabled.
 */
using UnityEngine;

public class NewFusionNotifController : MonoBehaviour {

	private void Start() {
		if (Data.LoadNewFusion()) {
			gameObject.SetActive(false);
		}
	}

	private void OnEnable() {
		if (Data.LoadNewFusion()) {
			gameObject.SetActive(false);
		}
	}
}
