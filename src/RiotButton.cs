/*
 * On click, raises the static Pressed event with this button's action, then plays the riot sound
 * for RIOT_ON or the popup-close sound otherwise.
 */
using UnityEngine;

public class RiotButton : MonoBehaviour
{
    public ACTION action;

    public enum ACTION
    {
        RIOT_ON,
        RIOT_OFF
    }

    public static event System.Action<ACTION> Pressed;

    void Start()
    {
    }

    void OnClick()
    {
        if (Pressed != null)
        {
            Pressed(action);
        }

        AzureSoundManager2D.PlaySFX(action == ACTION.RIOT_ON ? "SFX_Riot" : "SFX_PopupClose");
    }
}
