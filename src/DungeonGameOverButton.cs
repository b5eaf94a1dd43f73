/*
 * Game-over screen button that announces its ACTION to Pressed subscribers on click and plays the
 * standard button sound.
 */
using UnityEngine;
using System;

public class DungeonGameOverButton : MonoBehaviour {
    public enum ACTION
    {
        MAIN_MENU,
        REVIVE,
        SHOW_GAMEOVER,
        BUY_JEWEL
    }

    public ACTION action;

    public static event Action<ACTION> Pressed;

	void Start () {

	}

    void OnClick()
    {
        if (Pressed != null)
        {
            Pressed(action);
        }
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
    }
}
