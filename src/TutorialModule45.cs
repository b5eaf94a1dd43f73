/*
 * Activates root and subscribes to AssignUnitButton.ButtonPressed. Only the CLOSE action detaches
 * the handler and calls Hide, while other actions leave the step showing. StartHiding deactivates
 * root and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule45 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule45 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        AssignUnitButton.ButtonPressed += HandlePressed;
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

    void HandlePressed (AssignUnitButton.ACTION action)
    {
        if (action == AssignUnitButton.ACTION.CLOSE)
        {
            // The handler leaves the static event first, so a later CLOSE is not delivered here
            // again.
            AssignUnitButton.ButtonPressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
