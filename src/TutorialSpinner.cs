/*
 * Turns the object about its z axis at -20 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class TutorialSpinner : MonoBehaviour {

	private void Start() {
	
	}
	
	private void Update() {
		transform.Rotate(0f, 0f, 20f * -Time.deltaTime);
	}
}
