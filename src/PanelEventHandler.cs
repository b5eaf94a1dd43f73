/*
 * Moves an attached ObjectTweener on each input state change. It tweens forward on ORGANIZE and
 * back to its start on every other state. Subclasses can override the handler to change this.
 */
using UnityEngine;

public class PanelEventHandler : MonoBehaviour {
	protected ObjectTweener tweener;

	// Use this for initialization
	void Start () {
		tweener = GetComponent<ObjectTweener>();
		InGameInputController.Instance.StateChanged += StateChangedHandler;
	}
	
	void OnDestroy () {
		InGameInputController.Instance.StateChanged -= StateChangedHandler;
	}

	protected virtual void StateChangedHandler(InGameInputController.STATE state) {
		if (state == InGameInputController.STATE.ORGANIZE) {
			tweener.Tween();
		} else {
			tweener.TweenToStart();
		}
	}
}
