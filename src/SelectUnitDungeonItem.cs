/*
 * Represents one unit in the dungeon selection list: it shows the unit's icon and name, hides
 * itself when the unit is still locked, and reports clicks through the static ButtonPressed event.
 * The controller colours its overlay through Select, and the controller's Reseted event makes it
 * recheck its unlock state.
 */
using UnityEngine;
using System;

public class SelectUnitDungeonItem : MonoBehaviour
{
	public int unitID;
	public UISprite icon;
	public UILabel unitName;
	public UIButton overlay;

	public Color overlayColorNormal;
	public Color overlayColorSelected;

	public static event System.Action<SelectUnitDungeonItem> ButtonPressed;

	// Use this for initialization
	void Start ()
	{
		UpdateItem();
		SelectUnitDungeonController.Reseted += HandleReseted;
	}

	void OnDestroy()
	{
		SelectUnitDungeonController.Reseted -= HandleReseted;
	}
	
	void UpdateItem()
	{
		string n = ZenvonixData.UnitDictionary[unitID].Name;

		bool isHero = ZenvonixData.UnitDictionary[unitID].IsHero();
		bool isChar = ZenvonixData.UnitDictionary[unitID].Category == 1;

		// Heroes and category-1 units depend on saved unlock state; units of any other category
		// are always shown.
		bool unlocked = isHero ? Data.IsHeroUnlocked(unitID) : isChar ? Data.IsUnitUnlocked(unitID) : true;

		gameObject.SetActive(unlocked);

		if(icon) icon.spriteName = n;
		if(unitName) unitName.text = HolyEmpireHelper.Capitalize(n);
	}

	void HandleReseted()
	{
		UpdateItem();
	}


	public void Select(bool selected)
	{
		if(overlay != null) 
		{
			overlay.defaultColor = selected ? overlayColorSelected : overlayColorNormal;
			// The overlay's default colour is changed and then reapplied so the selection shows at
			// once.
			overlay.UpdateColor(false);
		}
	}

	void OnClick()
	{
		if(ButtonPressed != null) ButtonPressed(this);
	}
}
