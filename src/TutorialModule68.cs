/*
 * This step moves the world view to the capital, shows `root` with its pointer parented under
 * `marchPos`, and waits for the invade button to report INVADE_ON. Hiding returns the pointer
 * under `root` before deactivating it, then raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule68 : TutorialModule {

	public GameObject root;
	public Transform pointer;
	public Transform marchPos;

	private bool isShown;
	private WorldController world;

	protected override IEnumerator StartShowing() {
		world = FindObjectOfType<WorldController>();
		world.GoToCapital();

		root.SetActive(true);
		isShown = true;
		InvadeButton.ButtonPressed += HandlePressed;

		pointer.parent = marchPos;
		// The pointer sits 50 units above `marchPos` in that transform's local space.
		pointer.localPosition = new Vector3(0f, 50f, 0f);
		
		yield return null;
	}
	
	protected override IEnumerator StartHiding() {
		pointer.parent = root.transform;
		root.SetActive(false);
		isShown = false;

		ThrowFinishedEvent();

		if (isShown) {
			yield return null;
		}
	}

	/// <summary>
	/// Only INVADE_ON (the march) finishes the step, and the handler unsubscribes itself then.
	/// </summary>
	private void HandlePressed(InvadeButton.ACTION act) {
		if (act == InvadeButton.ACTION.INVADE_ON) {
			InvadeButton.ButtonPressed -= HandlePressed;
			Hide();
		}
	}
	
	protected override void HandleModuleChanged(int module) {
		if (module == moduleID) {
			Show();
		}
	}
}
