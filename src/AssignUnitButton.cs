/*
 * On click, raises ButtonPressed with its action. Buttons set to ASSIGN_ATTACKER also follow
 * RulerEPChanged, so they can only be clicked while EP is at least 3.
 */
using UnityEngine;

[AddComponentMenu("World/AssignUnitButton")]
public class AssignUnitButton : MonoBehaviour {
	public static event System.Action<ACTION> ButtonPressed;
	
	public ACTION action;
	
	private void Start() {
		if (action == ACTION.ASSIGN_ATTACKER) {
			TopBarController.RulerEPChanged += HandleEPChange;
		}
	}
	
	private void OnDestroy() {
		if (action == ACTION.ASSIGN_ATTACKER) {
			TopBarController.RulerEPChanged -= HandleEPChange;
		}
	}
	
	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed(action);
		}
	}
	
	/// <summary>
	/// Switching the collider off stops clicks; UpdateColor then refreshes every UIButton's look to
	/// match.
	/// </summary>
	private void EnableButton(bool enable) {
		collider.enabled = enable;
		UIButton[] buttons = GetComponents<UIButton>();
		for (int a = 0; a < buttons.Length; a++) {
			buttons[a].UpdateColor(true);
		}
	}
	
	private void HandleEPChange(int ep) {
		// For example, an EP of 2 disables the button and an EP of 3 enables it.
		EnableButton(ep >= 3);
	}
	
	public enum ACTION {
		SHOW_DEFENDER,
		ASSIGN_ATTACKER,
		CLOSE
	}
}
