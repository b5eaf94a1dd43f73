/*
 * Activates root and subscribes to GuildButton.Pressed. A HIDE_ITEM action detaches the handler
 * and calls Hide, and every other action is ignored. StartHiding deactivates root and raises the
 * finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule40 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule40 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        GuildButton.Pressed += HandlePressed;
        yield return null;
    }

    protected override IEnumerator StartHiding()
    {
        root.SetActive(false);
        isShown = false;
        ThrowFinishedEvent();

        if (isShown)
            yield return null;
    }

    void HandlePressed (GuildButton.ACTION act)
    {
        if (act == GuildButton.ACTION.HIDE_ITEM)
        {
            GuildButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        // Other module numbers leave this step untouched.
        if (module == moduleID)
            Show();
    }
}
