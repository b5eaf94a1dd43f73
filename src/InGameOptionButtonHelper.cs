/*
 * Slides the option button away during the BATTLE, USING_ITEM and RESULT states, and slides it
 * back in for every other state. Its collider stays off while it moves and is turned back on only
 * after a show finishes.
 */
using UnityEngine;
using System.Collections;

public class InGameOptionButtonHelper : MonoBehaviour {
	public AzureTweener tweener;
	public GameObject button;

	#region Monobehaviour
	void OnDestroy() {
		InGameInputController.Instance.StateChanged -= HandleStateChanged;
	}

	// Use this for initialization
	void Start () {
		InGameInputController.Instance.StateChanged += HandleStateChanged;
	}
	#endregion

	private void HandleStateChanged(InGameInputController.STATE state) {
		switch (state) {
		case InGameInputController.STATE.BATTLE:
		case InGameInputController.STATE.USING_ITEM:
		case InGameInputController.STATE.RESULT:
			// Stops a running Show so it cannot re-enable the collider after the hide begins.
			StopAllCoroutines();
			StartCoroutine(Hide());
			break;
		default:
			StopAllCoroutines();
			StartCoroutine(Show());
			break;
		}
	}

	private IEnumerator Show() {
		button.collider.enabled = false;

		tweener.Tween();
		while (tweener.IsTweening) {
			yield return null;
		}

		button.collider.enabled = true;
	}

	private IEnumerator Hide() {
		button.collider.enabled = false;

		// After hiding, the collider is left off until a later Show finishes.
		tweener.TweenBack();
		while (tweener.IsTweening) {
			yield return null;
		}
	}
}
