/*
 * Plays the command sound and loads WorldMap1 when the button is clicked.
 */
using UnityEngine;

public class BattleResultButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick () {
        AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
		LoadingController.LoadLevel("WorldMap1");
	}
}
