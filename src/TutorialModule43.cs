/*
 * Before showing root, it re-enables the button's collider and calls UpdateColor(true), then
 * subscribes to AssignUnitButton.ButtonPressed. The pointer sits under organizePos at half scale,
 * 50 units up. StartHiding moves the pointer back under root before root goes inactive, then
 * raises the finished event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Step that enables the assign button, points at organizePos, and closes on the button's
/// SHOW_DEFENDER action.
/// </summary>
public class TutorialModule43 : TutorialModule 
{
    public GameObject root;
    public UIButton button;
    public Transform pointer;
    public Transform organizePos;

    bool isShown;

    public TutorialModule43 () {}

    protected override IEnumerator StartShowing()
    {
        button.collider.enabled = true;
        button.UpdateColor(true);
        root.SetActive(true);
        isShown = true;

        AssignUnitButton.ButtonPressed += HandlePressed;

        pointer.parent = organizePos;
        pointer.localPosition = new Vector3(0f, 50f, 0f);
        pointer.localScale = Vector3.one * 0.5f;

        yield return null;
    }

    protected override IEnumerator StartHiding()
    {
        // Reparenting first means deactivating root also hides the pointer, instead of leaving it
        // on organizePos.
        pointer.parent = root.transform;
        root.SetActive(false);
        isShown = false;

        ThrowFinishedEvent();

        if (isShown)
            yield return null;
    }

    void HandlePressed (AssignUnitButton.ACTION act)
    {
        if (act == AssignUnitButton.ACTION.SHOW_DEFENDER)
        {
            // The static subscription is removed before Hide, so a later SHOW_DEFENDER cannot
            // reach this step again.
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
