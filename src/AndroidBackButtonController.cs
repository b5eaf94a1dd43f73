/*
 * When Escape (the Android back key) is pressed, opens a quit confirmation dialog and quits the
 * application if the player answers yes; the handler unsubscribes itself after each answer.
 */
using UnityEngine;

public class AndroidBackButtonController : MonoBehaviour {
	private AndroidDialog dialog;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			dialog = AndroidDialog.Create("Notice", "Are you sure want to quit the game?");
			dialog.OnComplete += OnDialogClose;
		}
	}
	
	private void OnDialogClose(AndroidDialogResult result) {
		dialog.OnComplete -= OnDialogClose;
		
		switch (result) {
		case AndroidDialogResult.YES:
			Application.Quit(); break;
		case AndroidDialogResult.NO:
			break;
		}
	}
}
