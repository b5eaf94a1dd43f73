/*
 * Shows one hero tile in the skirmish picker only while that hero is unlocked, and reports clicks
 * through the static ButtonPressed event. It tints its overlay whenever
 * SelectHeroSkirmishController's SelectedChanged names it in either slot.
 */
using UnityEngine;

public class SelectHeroItemButton : MonoBehaviour {
	public int unitID;
	public UISprite icon;
	public UILabel unitName;

	public UIButton overlay;
	public Color overlayColorNormal;
	public Color overlayColorPressed;

	public static event System.Action<SelectHeroItemButton> ButtonPressed;

	/// <summary>
	/// Selection updates are followed only while the tile is enabled, so locked tiles, which are
	/// inactive, skip them.
	/// </summary>
	void OnEnable() {
		SelectHeroSkirmishController.SelectedChanged += HandleSelectedChanged;
	}
	
	void OnDisable() {
		SelectHeroSkirmishController.SelectedChanged -= HandleSelectedChanged;
	}
	
	/// <summary>
	/// Reseted is held from Start to OnDestroy rather than per enable, so an inactive locked tile
	/// still re-checks unlocking on every reset.
	/// </summary>
	void Start () {
		UpdateItem();
		SelectHeroSkirmishController.Reseted += UpdateItem;
	}

	void OnDestroy() {
		SelectHeroSkirmishController.Reseted -= UpdateItem;
	}
	
	private void UpdateItem() {
		if (Data.IsHeroUnlocked(unitID)) {
			gameObject.SetActive(true);
			string unitDir = ZenvonixData.UnitDictionary[unitID].Name;
			if (icon) icon.spriteName = unitDir;
			if (unitName) unitName.text = HolyEmpireHelper.Capitalize(unitDir);
		} else {
			gameObject.SetActive(false);
		}
	}
	
	private void HandleSelectedChanged (SelectHeroItemButton selected1, SelectHeroItemButton selected2) {
		if (selected1 != null && selected1.unitID == unitID) {
			Select(true);
			return;
		} else if (selected2 != null && selected2.unitID == unitID) {
			Select(true);
			return;
		} else {
			Select(false);
			return;
		}
	}

	/// <summary>
	/// Passes true to UpdateColor, which NGUI applies at once instead of tweening.
	/// </summary>
	public void Unselect() {
		if (overlay != null) {
			overlay.defaultColor = overlayColorNormal;
			overlay.UpdateColor(true);
		}
	}

	private void Select(bool selected) {
		if (overlay != null) {
			overlay.defaultColor = selected ? overlayColorPressed : overlayColorNormal;
			overlay.UpdateColor(false);
		}
	}

	private void OnClick() {
		if (ButtonPressed != null) {
			ButtonPressed(this);
		}
	}
}
