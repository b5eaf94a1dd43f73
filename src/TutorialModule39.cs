/*
 * Activates root and subscribes to the static GuildItemDescriptionButton.Pressed event. Only the
 * BUY action detaches the handler and calls Hide, and StartHiding deactivates root and raises the
 * finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule39 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule39 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        GuildItemDescriptionButton.Pressed += HandlePressed;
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

    void HandlePressed (GuildItemDescriptionButton.ACTION act)
    {
        if (act == GuildItemDescriptionButton.ACTION.BUY)
        {
            // Removing the handler from the static event first stops a later BUY from reaching
            // this step.
            GuildItemDescriptionButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
