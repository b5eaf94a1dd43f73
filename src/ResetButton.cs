/*
 * On click, deletes saved data, clears the player controller instance, then loads the SplashSetup
 * scene.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour {

    public ResetButton() {

    }

	// Use this for initialization
	void Start () {
	    
	}

	void OnClick () {

        Data.DeleteData();
        PlayerController.SetNullInstance();
        Application.LoadLevel("SplashSetup");
	}
}
