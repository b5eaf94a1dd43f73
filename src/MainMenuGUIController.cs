/*
 * Base for main menu screens: Show and Hide return Coroutines that callers can yield on.
 * Subclasses report visibility through the static MenuShown event, which MainMenuController uses
 * to track the open menu.
 */
using System;
using UnityEngine;

// Abstract class for menu GUI
public abstract class MainMenuGUIController : MonoBehaviour
{
    public static event Action<MainMenuGUIController, bool> MenuShown;

    protected void ThrowMenuShownEvent(MainMenuGUIController menu, bool shown)
    {
        if (MenuShown != null)
        {
            MenuShown(menu, shown);
        }
    }

    public abstract Coroutine Show();
    public abstract Coroutine Hide();
}
