/*
 * Raises the static ButtonPressed event with the button's action when clicked, then plays that
 * action's sound from a fixed table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectHeroDetailButton : MonoBehaviour {
    /// <summary>
    /// Every ACTION value has an entry, so the lookup in OnClick always finds a sound; several
    /// actions share the same one.
    /// </summary>
    private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string>() {
		{ ACTION.SHOW_EQUIPMENT, "SFX_TabStatus" },
		{ ACTION.SHOW_SKILLS, "SFX_TabStatus" },
		{ ACTION.SHOW, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button3] },
		{ ACTION.HIDE, "SFX_PopupClose" },
		{ ACTION.EQUIP_UNEQUIP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
		{ ACTION.EQUIP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
		{ ACTION.HIDE_EQUIP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
	};
	
	public enum ACTION {
		SHOW_EQUIPMENT,
		SHOW_SKILLS,
		HIDE,
		SHOW,
		EQUIP_UNEQUIP,
		EQUIP,
		HIDE_EQUIP,
	}
	
	public SelectHeroDetailButton.ACTION action;
	public static event Action<SelectHeroDetailButton.ACTION> ButtonPressed;
	
	void Start() {
	}
	
	void OnClick(){
	    if (ButtonPressed != null) {
	        ButtonPressed(action);
	    }
	    
        // The sound plays after the listeners run, whether or not any are subscribed.
        AzureSoundManager2D.PlaySFX(sounds[action]);
	}
}
