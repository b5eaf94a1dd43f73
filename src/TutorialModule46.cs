/*
 * Clears the world's selected fortress, activates root and ends on the first
 * ConfirmShowButton.Pressed event, which carries no action. StartHiding deactivates root and
 * raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule46 : TutorialModule 
{
    public GameObject root;

    bool isShown;
    WorldController world;

    public TutorialModule46 () {}

    protected override IEnumerator StartShowing()
    {
        // The world is looked up on each show, so a WorldController must exist by then.
        world = FindObjectOfType<WorldController>();
        world.SelectedFortress = null;

        root.SetActive(true);
        isShown = true;

        ConfirmShowButton.Pressed += HandlePressed;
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
        ConfirmShowButton.Pressed -= HandlePressed;
        Hide();
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
