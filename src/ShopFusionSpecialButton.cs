/*
 * Click reports the button and its id through the static Pressed event and plays a sound. The
 * background shows selectedColor while the button is held or selected, and white otherwise.
 */
using UnityEngine;
using System;

public class ShopFusionSpecialButton : MonoBehaviour {

	public int id;
	public UISprite bgr;
	public Color selectedColor;
	
	private bool isSelected;

	public static event Action<ShopFusionSpecialButton, int> Pressed;
	
	public void SetSelected (bool selected) {
		bgr.color = selected ? selectedColor : Color.white;
		isSelected = selected;
	}

	private void Start () {
	
	}
	
	private void OnClick () {
		if (Pressed != null) Pressed(this, id);

		AzureSoundManager2D.PlaySFX("SFX_ITEM_BUTTON");
	}

	private void OnPress (bool pressed) {
		if (pressed) {
			bgr.color = selectedColor;
		} else {
			// On release, the colour follows the stored selection state, so a button that is
			// pressed but not selected goes back to white.
			bgr.color = isSelected ? selectedColor : Color.white;
		}
	}
}
