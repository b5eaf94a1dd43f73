/*
 * Holds off showing until the world's FortressUpgradeAnimated event reports false, then shows root
 * and ends on a full tap. wait starts true and takes every reported value, so a report of true
 * keeps the step waiting. A tap is a press followed by a release while the step is up; it raises
 * the finished event and then waits on Hide. StartHiding deactivates root and clears the world's
 * selected fortress.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule32 : TutorialModule 
{
    public GameObject root;

    bool isShown;
    WorldController world;
    bool wait = true;

    public TutorialModule32 () {}

    protected override IEnumerator StartShowing()
    {
        world = FindObjectOfType<WorldController>();
        world.FortressUpgradeAnimated += HandleFortressUpgradeAnimated;

        // This is polled once per frame. Until the event reports false, root stays inactive.
        while (wait)
            yield return null;

        root.SetActive(true);
        world.FortressUpgradeAnimated -= HandleFortressUpgradeAnimated;

        isShown = true;
        StartCoroutine(EnableInput());

        yield return null;
    }

    void HandleFortressUpgradeAnimated (bool obj)
    {
        wait = obj;
    }

    protected override IEnumerator StartHiding()
    {
        root.SetActive(false);
        isShown = false;

        world.SelectedFortress = null;

        if (isShown)
            yield return null;
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }

    IEnumerator EnableInput()
    {
        bool pressed = false;

        while (isShown)
        {
            // A release only counts after a press seen while the step is shown, so a touch that
            // started earlier cannot end it.
            if (Input.GetMouseButtonDown(0))
            {
                pressed = true;
            }
            else if (pressed && Input.GetMouseButtonUp(0))
            {
                ThrowFinishedEvent();
                yield return Hide();
            }

            yield return null;
        }
    }
}
