using UnityEngine;
using System.Collections;

/// <summary>
/// Step that closes on the guild button's SHOW action.
/// </summary>
public class TutorialModule33 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule33 () {}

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
        // Finished is raised while hiding, so the tutorial moves on as soon as this step hides.
        ThrowFinishedEvent();

        if (isShown)
            yield return null;
    }

    void HandlePressed (GuildButton.ACTION act)
    {
        if (act == GuildButton.ACTION.SHOW)
        {
            // Static event: removing the handler stops a later SHOW from reaching this step.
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
