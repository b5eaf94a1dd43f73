/*
 * Cancels any running chest confirmation and plays the button sound when clicked.
 */
using UnityEngine;

public class ShopChestCancelButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}

	void OnClick()
	{
		ShopChestButton.StopConfirming();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
	}
}
