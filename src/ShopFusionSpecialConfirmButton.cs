/*
 * Each confirm button raises the static ConfirmPressed event with its ACTION, then plays the sound
 * looked up for that action.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopFusionSpecialConfirmButton : MonoBehaviour {

	public enum ACTION {
		SHOW_CONFIRM,
		HIDE_CONFIRM,
		CONFIRM,
		CLOSE_FUSION
	}

	public static event Action<ACTION> ConfirmPressed;
	public ACTION action; 

	/// <summary>
	/// All four ACTION values have a sound, so the lookup in OnClick finds an entry for each of
	/// them.
	/// </summary>
	private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string> {
		{ ACTION.SHOW_CONFIRM, 	"REV3 pop up" 							},
		{ ACTION.HIDE_CONFIRM, 	"SFX_PopupClose" 						},
		{ ACTION.CONFIRM,		ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]	},
		{ ACTION.CLOSE_FUSION,	"SFX_PopupClose"						}
	};
	
	private void Start () {
	
	}
	
	private void OnClick () {
		if (ConfirmPressed != null) ConfirmPressed(action);
        AzureSoundManager2D.PlaySFX(sounds[action]);
	}
}
