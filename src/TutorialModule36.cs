/*
 * Activates root and subscribes to UnitMenuButton.Pressed straight away, but turns the pointer on
 * only after half a second. A UNIT_BUY action detaches the handler and calls Hide, and StartHiding
 * deactivates root and raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule36 : TutorialModule 
{
    public GameObject root;
    public GameObject pointer;

    bool isShown;

    public TutorialModule36 () {}

    protected override IEnumerator StartShowing()
    {
        isShown = true;

        root.SetActive(true);
        UnitMenuButton.Pressed += HandlePressed;
        // The handler is already attached, so a purchase made during this wait still ends the
        // step.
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

    void HandlePressed (UnitMenuButton.ACTION act)
    {
        if (act == UnitMenuButton.ACTION.UNIT_BUY)
        {
            UnitMenuButton.Pressed -= HandlePressed;
            Hide();
        }
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
