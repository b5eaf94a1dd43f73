/*
 * Activates root and subscribes to the static GuildButton.Pressed event. Only a SHOW_UNIT action
 * detaches the handler and calls Hide. StartHiding then deactivates root and raises the finished
 * event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule35 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule35 () {}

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
        if (act == GuildButton.ACTION.SHOW_UNIT)
        {
            GuildButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        // Any other module number leaves the step idle.
        if (module == moduleID)
            Show();
    }
}
