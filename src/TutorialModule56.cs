/*
 * Plays an automatic tutorial attack with no root and no user input. It hides the hand pointers,
 * waits until the input controller's camera tween stops, and waits on AITutorialAttack. It then
 * raises the finished event, hides the pointers again and calls Hide.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule56 : TutorialModule 
{
    bool isShown;
    InGameInputController input;

    public TutorialModule56 () {}

    protected override IEnumerator StartShowing()
    {
        input = FindObjectOfType<InGameInputController>();

        isShown = true;
        HandPointersController.Hide();

        // Polled each frame, so the attack begins only after the camera tween has stopped.
        while (input.cameraTweener.IsTweening)
            yield return null;

        yield return input.AITutorialAttack();

        ThrowFinishedEvent();
        HandPointersController.Hide();
        Hide();
    }

    protected override IEnumerator StartHiding()
    {
        isShown = false;

        if (isShown)
            yield return null;
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }
}
