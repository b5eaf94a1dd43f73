/*
 * Raises the static ButtonPressed event, which GuildQuestController handles to start a quest, then
 * plays a click sound.
 */
using UnityEngine;

public class GuildQuestBeginButton : MonoBehaviour
{
	public static event System.Action ButtonPressed;

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnClick()
	{
		if (ButtonPressed != null)
			ButtonPressed();
		AzureSoundManager2D.PlaySFX (ZenvonixSounds.ButtonNames [ZenvonixSounds.Button.Button2]);
	}
}
