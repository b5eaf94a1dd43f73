/*
 * Lets the step pass straight through. StartShowing calls Hide at once, and StartHiding
 * deactivates root and raises the finished event without waiting.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule57 : TutorialModule 
{
    public GameObject root;

	bool isShown;

    public TutorialModule57 () {}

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
	    ButtonShowInventory.Pressed -= HandlePressed;

        Hide();
	}

	protected override void HandleModuleChanged(int module)
	{
		// A matching module number starts the step, which then ends immediately.
		if (module == moduleID)
			Show();
	}
}
