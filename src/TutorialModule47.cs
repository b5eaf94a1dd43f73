/*
 * Activates root and subscribes to ConfirmButton.Pressed. A PRESSED action detaches the handler
 * and calls Hide, while other actions are ignored. StartHiding deactivates root and raises the
 * finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule47 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule47 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        ConfirmButton.Pressed += HandlePressed;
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

    void HandlePressed (ConfirmButton.ACTION action)
    {
        if (action == ConfirmButton.ACTION.PRESSED)
        {
            // The handler is detached before Hide, so a repeated PRESSED cannot reach this step.
            ConfirmButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
