/*
 * Activates root, hangs the pointer 50 units above upgradePos in its local space, and subscribes
 * to the static UpgradeFortressButton.Pressed event. StartHiding puts the pointer back under root,
 * deactivates root and raises the finished event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Step that points at the upgrade button and closes on its SHOW action.
/// </summary>
public class TutorialModule30 : TutorialModule 
{
    public GameObject root;
    public Transform pointer;
    public Transform upgradePos;

    bool isShown;

    public TutorialModule30 () {}

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        isShown = true;

        UpgradeFortressButton.Pressed += HandlePressed;
        pointer.parent = upgradePos;
        pointer.localPosition = new Vector3(0f, 50f, 0f);

        yield return null;
    }

    protected override IEnumerator StartHiding()
    {
        // The pointer goes back under root first, so it becomes inactive along with root.
        pointer.parent = root.transform;
        root.SetActive(false);
        isShown = false;

        ThrowFinishedEvent();

        if (isShown)
            yield return null;
    }

    void HandlePressed (UpgradeFortressButton.ACTION act)
    {
        if (act == UpgradeFortressButton.ACTION.SHOW)
        {
            // The event is static, so this subscription would outlive the step unless it is
            // removed before hiding.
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
