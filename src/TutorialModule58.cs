/*
 * Lets the step pass straight through. StartShowing calls Hide at once, and StartHiding
 * deactivates root and raises the finished event in the same step.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule58 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule58 () {}

    protected override IEnumerator StartShowing()
    {
        Hide();
        yield break;
    }

    protected override IEnumerator StartHiding()
    {
        root.SetActive(false);
        isShown = false;
        ThrowFinishedEvent();

        if (isShown)
            yield return null;
    }

    void HandlePressed ()
    {
        InGameItemElement.Pressed -= HandlePressed;
        HandPointersController.Hide();

        Hide();
    }

    protected override void HandleModuleChanged(int module)
    {
        // Showing this step for its moduleID leads straight to hiding it.
        if (module == moduleID)
            Show();
    }
}
