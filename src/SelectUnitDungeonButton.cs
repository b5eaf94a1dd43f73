/*
 * Button that raises the static Pressed event with its action and always plays the same click
 * sound, whether or not anything is subscribed.
 */
using UnityEngine;

public class SelectUnitDungeonButton : MonoBehaviour {

    public enum ACTION
    {
        BEGIN,
        HELP,
        REWARD_SHOW,
        REWARD_HIDE,
        REWARD_CLAIM,
    }

    public ACTION action;

    public static event System.Action<ACTION> Pressed;

	void Start () {
	
	}

    void OnClick()
    {
        if(Pressed != null)
            Pressed(action);

        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
    }
}
