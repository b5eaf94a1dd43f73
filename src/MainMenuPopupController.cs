/*
 * Triggers each dungeon popup only when Data says it should show, and hands its coroutine to the
 * caller to wait on.
 */
using UnityEngine;

public class MainMenuPopupController : MonoBehaviour
{
    public PopupNotifModule dungeonPopup;
    public PopupNotifModule dungeonUnlockedPopup;

    void Start()
    {
        
    }

    public Coroutine CheckDungeonPopup()
    {
        if (Data.ShouldShowDungeonInfo()) {
            return dungeonPopup.Trigger();
        }
        // Null means nothing was shown; yielding it waits one frame.
        return null;
    }

    public Coroutine CheckDungeonUnlockedPopup()
    {
        if (Data.ShouldShowDungeonUnlocked()) {
            return dungeonUnlockedPopup.Trigger();
        }
        return null;
    }
}
