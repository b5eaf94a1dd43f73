/*
 * Page tab whose click broadcasts its page number; on each PageChanged it is dimmed and moved by
 * offset from its Awake position unless it is the current page.
 */
using UnityEngine;

public class SelectHeroPageButton : MonoBehaviour {
	public UIWidget blacker;
	public int page = 1;
	public Vector3 offset = new Vector3(0f, 52f, 0f);
	private Vector3 pos;
	public static event System.Action<int> ButtonPressed;

	void OnDestroy() {
		SelectHeroController.PageChanged -= UpdateButton;
	}

	void Awake() {
		SelectHeroController.PageChanged += UpdateButton;
		pos = transform.localPosition;
	}

	void OnClick() {
		if (ButtonPressed != null) ButtonPressed(page);
	}

	void UpdateButton(int currPage) {
		blacker.gameObject.SetActive(currPage != page);
		transform.localPosition = pos + (currPage == page ? Vector3.zero : offset);
	}
}
