/*
 * Map-menu button that reports its action and map item through a static event shared by all
 * instances and plays a sound chosen per action. Every ACTION value has an entry in the sound
 * table, so the lookup in OnClick finds one for each.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectMapItemButton : MonoBehaviour {

    public enum ACTION
    {
        UNLOCK,
        CONTINUE,
        NEW_GAME,
        CONFIRM_NEW_GAME,
        CANCEL_NEW_GAME,
        GIVE_UP,
        CLOSE_GIVE_UP,
        SHOW_GIVE_UP,
        SHOW_ASSEMBLE_SKIRMISH,
        HIDE_ASSEMBLE_SKIRMISH,
        BEGIN_SKIRMISH,
        CANCEL_UNLOCK,
        CONFIRM_UNLOCK,
        TUTORIAL,
        SWAP_DIFFICULTY,
        SWAP_DIFFICULTY_NORMAL,
        SWAP_DIFFICULTY_HARD,
        SWAP_DIFFICULTY_BOSS,
    }

    public ACTION action;
    public SelectMapItem map;

    /// <summary>
    /// Static, so one subscriber receives presses from every button of this type.
    /// </summary>
    public static event System.Action<ACTION, SelectMapItem> ButtonPressed;

    private static readonly Dictionary<ACTION, string> sounds = new Dictionary<ACTION, string>()
    {
        { ACTION.UNLOCK, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
        { ACTION.CONTINUE, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
        { ACTION.NEW_GAME, "REV3 pop up" },
        { ACTION.CONFIRM_NEW_GAME, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
        { ACTION.CANCEL_NEW_GAME, "SFX_PopupClose" },
        { ACTION.GIVE_UP, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] },
        { ACTION.CLOSE_GIVE_UP, "SFX_PopupClose" },
        { ACTION.SHOW_GIVE_UP, "REV3 pop up" },
        { ACTION.SHOW_ASSEMBLE_SKIRMISH, "REV3 pop up" },
        { ACTION.HIDE_ASSEMBLE_SKIRMISH, "SFX_PopupClose" },
        { ACTION.BEGIN_SKIRMISH, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
        { ACTION.CANCEL_UNLOCK, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] },
        { ACTION.CONFIRM_UNLOCK, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1] },
        { ACTION.TUTORIAL, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button2] },
        { ACTION.SWAP_DIFFICULTY, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button3] },
        { ACTION.SWAP_DIFFICULTY_NORMAL, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button3] },
        { ACTION.SWAP_DIFFICULTY_HARD, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button3] },
        { ACTION.SWAP_DIFFICULTY_BOSS, ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button3] },
    };

	void Start () {
	
	}

    void OnClick()
    {
        // UNLOCK presses go through only while the stage is still locked; every other action
        // always goes through. UNLOCK buttons therefore need map set.
        var locked = action == ACTION.UNLOCK ? !Data.IsStageUnlocked(map.map) : true;

        if(!locked)
            return;

        // With no subscriber the press is dropped and no sound plays.
        if(ButtonPressed != null)
        {
            ButtonPressed(action, map);
            AzureSoundManager2D.PlaySFX(sounds[action]);
        }
    }
}
