/*
 * Base class for in-game buttons. All instances share one static input controller, found once, and
 * subscribe to its state changes in Start, then unsubscribe in OnDestroy. Subclasses override
 * StateChangedHandler and must call the base Start and OnDestroy to stay subscribed.
 */
using UnityEngine;

public class ButtonInGame : MonoBehaviour {
	protected static InGameInputController inputController;
	protected UISprite buttonSprite;

	// Use this for initialization
	virtual protected void Start () {
		if (!inputController)
			inputController = FindObjectOfType (typeof(InGameInputController)) as InGameInputController;

		if (!buttonSprite)
			buttonSprite = GetComponentInChildren<UISprite> ();

		InGameInputController.Instance.StateChanged += StateChangedHandler;
	}

    virtual protected void OnDestroy() {
        InGameInputController.Instance.StateChanged -= StateChangedHandler;
    }

	/// <summary>
	/// The default handler only logs, which flags subclasses that did not override it.
	/// </summary>
	virtual protected void StateChangedHandler (InGameInputController.STATE state) {
		Debug.Log ("StateChangedHandler not implemented: " + gameObject.name);
	}
}
