/*
 * Shows a dialogue panel with a sound and closes it on a full tap. StartShowing activates root,
 * starts EnableInput, and one frame later hides the hand pointers. StartHiding clears isShown and
 * raises the finished event, then deactivates root a frame later.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule48 : TutorialModule 
{
    public GameObject root;

    bool isShown;

    public TutorialModule48 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        AzureSoundManager2D.PlaySFX("SFX_Dialogue");

        isShown = true;
        StartCoroutine(EnableInput());

        yield return null;

        HandPointersController.Hide();
    }

    protected override IEnumerator StartHiding()
    {
        isShown = false;

        ThrowFinishedEvent();

        yield return null;

        root.SetActive(false);
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }

    IEnumerator EnableInput()
    {
        // A release counts only after a press seen while the dialogue is up.
        bool pressed = false;

        while (isShown)
        {
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
            }
            else if (pressed && Input.GetMouseButtonUp(0))
            {
                Hide();

                AzureSoundManager2D.PlaySFX("SFX_Assign");

                // This ends the coroutine at once instead of waiting for isShown to drop.
                yield break;
            }

            yield return null;
        }
    }
}
