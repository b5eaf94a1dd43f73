/*
 * Reports a main-menu button press. A click raises the static Pressed event with this button's
 * action and plays its configured sound, whether or not anything is subscribed.
 */
using System;
using UnityEngine;

[AddComponentMenu("MainMenu/MainMenuButton")]
public class MainMenuButton : MonoBehaviour
{
    /// <summary>
    /// Values are explicit and not in declaration order. Unity stores enum fields by their number,
    /// so renumbering one changes what buttons already set up in the editor send.
    /// </summary>
    public enum ACTION
    {
        RANK_INFO = 2,
        CLOSE_RANK_INFO = 3,
        SHOW_SHOP_JEWEL = 4,
        HIDE_SHOP_JEWEL = 5,
        SHOW_REDEEM = 6,
        CLOSE_REDEEM = 7,
        SHOW_SHOP_CHEST = 8,
        HIDE_SHOP_CHEST = 9,
        SHOW_SHOP = 10,
        HIDE_SHOP = 11,
        SHOW_SELECT_HERO = 12,
        HIDE_SELECT_HERO = 13,
        SHOW_EQUIPMENT = 14,
        HIDE_EQUIPMENT = 15,
        SHOW_MAPS = 16,
        HIDE_MAPS = 17,
        SHOW_BATTLE_TOP = 18,
        HIDE_BATTLE_TOP = 19,
        SHOW_FUSION = 20,
        SHOW_FUSION_SAFE = 32,
        SHOW_FUSION_HELP = 33,
        SHOW_FUSION_MENU = 34,
        HIDE_FUSION = 21,
        SHOW_ASSEMBLE_DUNGEON = 22,
        HIDE_ASSEMBLE_DUNGEON = 23,
        SHOW_ACHIEVEMENT = 24,
        HIDE_ACHIEVEMENT = 25,
        SHOW_CREDITS = 26,
        HIDE_CREDITS = 27,
        FB_LIKE_CONFIRM_SHOW = 28,
        FB_LIKE_CONFIRM_HIDE = 29,
        FB_LIKE_REDIRECT = 30,
        PVP_SHOW = 38,
        PVP_CLOSE = 39,
        SHOW_UNLOCK_DUNGEON = 35,
        HIDE_UNLOCK_DUNGEON = 36,
        UNLOCK_DUNGEON = 37,
        FREE_JEWEL = 50,
        SHOW_FUSION_SPECIAL = 51,
        HIDE_FUSION_SPECIAL = 52,
        DEBUG_GETGP = 100,
        DEBUG_GETJEWEL = 101,
    }
    
    public ACTION action;
    public ZenvonixSounds.Button sound = ZenvonixSounds.Button.ButtonNo;

    public static event Action<MainMenuButton.ACTION> Pressed; 

	// Use this for initialization
	void Start()
    {
	
	}

    void OnClick()
    {
        if (Pressed != null) {
            Pressed(action);
        }
        // The clip name is looked up in ZenvonixSounds.ButtonNames by sound, which defaults to
        // ButtonNo.
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[sound]);
    }
}
