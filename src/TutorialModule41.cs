/*
 * Activates root and subscribes to GuildButton.Pressed. The HIDE action detaches the handler and
 * calls Hide, while other actions keep the step up. StartHiding deactivates root and raises the
 * finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule41 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule41 () {}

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
        if (act == GuildButton.ACTION.HIDE)
        {
            GuildButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        // The step shows only for its own moduleID.
        if (module == moduleID)
            Show();
    }
}
