/*
 * Each button holds one ACTION. On click it raises the static ButtonPressed event with that
 * action, then plays the sound mapped to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopFusionFuseButton : MonoBehaviour {

	public enum ACTION {
		TRY_FUSE,
		CANCEL_FUSE,
		CONFIRM_FUSE,
		CLOSE_FUSION
	}

	public static event Action<ACTION> ButtonPressed;
	public ACTION action; 

	/// <summary>
	/// There is one entry for each of the four ACTION values, so the lookup in OnClick finds a
	/// sound for any value the enum defines.
	/// </summary>
	private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string> {
		{ ACTION.TRY_FUSE, 		"REV3 pop up" 							},
		{ ACTION.CANCEL_FUSE, 	"SFX_PopupClose" 						},
		{ ACTION.CONFIRM_FUSE,	ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]	},
		{ ACTION.CLOSE_FUSION,	"SFX_PopupClose"						}
	};
	
	private void Start () {
	
	}
	
	private void OnClick () {
		// Listeners run before the sound plays. The null check skips the call when nothing has
		// subscribed.
		if (ButtonPressed != null) ButtonPressed(action);

        AzureSoundManager2D.PlaySFX(sounds[action]);
	}
}
