/*
 * A unit entry that shows the unit's sprite and capitalised name. It deactivates itself when its
 * hero or unit is locked, and reports clicks through the static ButtonPressed event with itself as
 * the argument.
 */
using UnityEngine;
using System;

public class SelectUnitPVPItem : MonoBehaviour {
	public int unitID;
	public UISprite icon;
	public UILabel unitName;
	public UIButton overlay;
	public Color overlayColorNormal;
	public Color overlayColorSelected;
	public static event Action<SelectUnitPVPItem> ButtonPressed;
	
	void Start() {
		UpdateItem();
	}
	
	void OnDestroy() {
	}
	
	/// <summary>
	/// Heroes are checked with IsHeroUnlocked and ordinary units with IsUnitUnlocked; any other
	/// category is always shown. Visibility is set before the labels, so locked entries still get
	/// their text.
	/// </summary>
	public void UpdateItem() {
		// update sprite name and unit name
		string spriteName = ZenvonixData.UnitDictionary[unitID].Name;
		bool heroUnit = ZenvonixData.UnitDictionary[unitID].IsHero();
		bool normalUnit = ZenvonixData.UnitDictionary[unitID].Category == UnitData.CATEGORY.UNIT;
		bool shouldBeVisible;
		
		if (heroUnit) {
			shouldBeVisible = Data.IsHeroUnlocked(unitID);
		} else if (normalUnit) {
			shouldBeVisible = Data.IsUnitUnlocked(unitID);
		} else {
			shouldBeVisible = true;
		}
		
		gameObject.SetActive(shouldBeVisible);
		
		// The icon and name label are optional and are skipped when unassigned.
		if (icon) {
			icon.spriteName = spriteName;
		}
		
		if (unitName) {
			unitName.text = HolyEmpireHelper.Capitalize(spriteName);
		}
	}
	
	void HandleReseted(){
		UpdateItem();
	}
	
	/// <summary>
	/// Switches the overlay button's default colour between the two inspector colours and asks the
	/// button to reapply it.
	/// </summary>
	public void Select(bool selected) {
		if (overlay != null) {
			overlay.defaultColor = selected ? overlayColorSelected : overlayColorNormal;
			overlay.UpdateColor(false);
		}
	}
	
	void OnClick(){
	    if(SelectUnitPVPItem.ButtonPressed != null){
	        SelectUnitPVPItem.ButtonPressed(this);
	    }
	}
}
