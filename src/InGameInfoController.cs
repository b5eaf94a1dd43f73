using UnityEngine;

/// <summary>
/// The hint bubble shown over a blocked battle button while it is held.
/// </summary>
public class InGameInfoController : MonoBehaviour {
	public GameObject root;
	public UILabel label;

	private static InGameInfoController instance;

	void Awake() {
		instance = this;
		root.SetActive(false);
	}

	public static void Show(UIButton anchor, string msg) {
		instance.label.text = msg;
		instance.root.transform.position = anchor.transform.position;
		instance.root.SetActive(true);
	}

	public static void Hide() {
		instance.root.SetActive(false);
	}
}
