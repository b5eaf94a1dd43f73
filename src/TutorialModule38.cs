/*
 * Activates root and listens to GuildButton.Pressed at once, turning the pointer on half a second
 * later. A SHOW_ITEM action detaches the handler and calls Hide, and StartHiding deactivates root
 * and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule38 : TutorialModule 
{
    public GameObject root;
    public GameObject pointer;

    bool isShown;

    public TutorialModule38 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        GuildButton.Pressed += HandlePressed;
        // The handler is attached before this wait, so a SHOW_ITEM arriving during it still ends
        // the step.
        yield return new WaitForSeconds(0.5f);

        pointer.SetActive(true);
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
        if (act == GuildButton.ACTION.SHOW_ITEM)
        {
            GuildButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
