using UnityEngine;

/// <summary>
/// One view of the touch for the map, the menu rotator and the formation screen, read from the
/// mouse state of this frame. A press turns into a drag once it has moved more than dragThreshold
/// pixels from where it went down, and stays a drag until released.
/// </summary>
public static class InputHelper
{
	/* class variables */
	private const float dragThreshold = 5f;

	private static Vector3 pressPosition;
	private static bool moved;

	public static Vector3 TapPosition {
		get { return Input.mousePosition; }
	}

	public static bool IsTapping {
		get {
			Track();
			return Input.GetMouseButtonDown(0);
		}
	}

	public static bool IsDragging {
		get {
			Track();
			if (!Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) return false;
			if (!moved) moved = (Input.mousePosition - pressPosition).magnitude > dragThreshold;
			return moved;
		}
	}

	public static bool IsReleasing {
		get { return Input.GetMouseButtonUp(0); }
	}

	private static void Track() {
		if (Input.GetMouseButtonDown(0)) {
			pressPosition = Input.mousePosition;
			moved = false;
		}
	}
}
