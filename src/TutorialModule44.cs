/*
 * Activates root and ends on the first SelectUnitButton.ButtonPressed event of any kind, since
 * that event carries no action. The handler detaches itself and calls Hide, and StartHiding
 * deactivates root and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule44 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule44 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        SelectUnitButton.ButtonPressed += HandlePressed;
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

    void HandlePressed ()
    {
        SelectUnitButton.ButtonPressed -= HandlePressed;
        Hide();
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
