/*
 * Spins the linked rotator by dragging. A tap whose camera ray hits this object's own collider
 * starts the drag, each drag frame sends the screen movement to AdjustT, and release sends a final
 * movement, calls Bounce and ends the drag.
 */
using UnityEngine;

public class MainMenuRotatorDrag : MonoBehaviour {

	public MainMenuRotator rotator;
	public Camera cam;

	private Vector3 startPos;
	private bool isActive;

	private void Start() {

	}

	private void Update() {
		var tapPos = InputHelper.TapPosition;
		if (InputHelper.IsTapping) {
			var ray = cam.ScreenPointToRay(tapPos);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 1000) && hit.collider.gameObject == gameObject) {
				startPos = tapPos;
				isActive = true;
			}
		} else if (InputHelper.IsDragging) {
			if (isActive) {
				var pos = tapPos;
				rotator.AdjustT(pos - startPos);
				// Moving the reference point keeps each call incremental: positions 100, 130, 150
				// give deltas of 30, then 20.
				startPos = pos;
			}
		} else if (InputHelper.IsReleasing) {
			if (isActive) {
				var pos = tapPos;
				rotator.AdjustT(pos - startPos);
				startPos = pos;
				rotator.Bounce();
				isActive = false;
			}
		}
	}

}
