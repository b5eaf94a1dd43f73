/*
 * On click, raises the static ButtonPressed event with the AchievementItem on the parent object,
 * then plays a button sound; it does nothing when no handler is subscribed.
 */
using UnityEngine;

public class AchievementClaimButton : MonoBehaviour {

	public static event System.Action<AchievementItem> ButtonPressed;

	// Use this for initialization
	void Start () {
	}
	
	void OnClick() {
		if (ButtonPressed != null) {
			GameObject item = gameObject.transform.parent.gameObject;
			AchievementItem a = item.GetComponent<AchievementItem>();
			
			ButtonPressed(a);
			AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
		}
	}
}
