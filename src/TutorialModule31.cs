/*
 * Activates root and subscribes to the static UpgradeFortressButton.Pressed event. The matching
 * action detaches the handler and calls Hide, and StartHiding then deactivates root and raises the
 * finished event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Step that waits for the UPGRADE action of the upgrade button; SHOW and other actions are
/// ignored.
/// </summary>
public class TutorialModule31 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule31 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        UpgradeFortressButton.Pressed += HandlePressed;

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

    void HandlePressed (UpgradeFortressButton.ACTION act)
    {
        if (act == UpgradeFortressButton.ACTION.UPGRADE)
        {
            // The handler is detached before Hide, so a second UPGRADE cannot call Hide again for
            // this step.
            UpgradeFortressButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
