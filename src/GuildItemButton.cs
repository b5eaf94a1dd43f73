/*
 * One item slot in the guild shop. It shows the item's sprite and owned count, opens the item's
 * description on click, and listens to the menu controller's ItemSelected to switch its background
 * between selected and default.
 */
using UnityEngine;

[AddComponentMenu("World/GuildItemButton")]
public class GuildItemButton : MonoBehaviour
{
	private const string DefaultBgr = "BgrBlack";
	private const string SelectedBgr = "BgrRed";
	
	public int ItemID = 1;
	public UILabel Amount;
	public UISprite sprite;
	public UIButton button;
	public UISprite background;
	
	private static GuildItemMenuController itemController;
	
	void Awake ()
	{
		if (!itemController)
			itemController = FindObjectOfType<GuildItemMenuController> ();
	}
	
	// Use this for initialization
	void Start ()
	{
		sprite.spriteName = ZenvonixData.ItemDictionary [ItemID].Name;
		itemController.ItemSelected += TryHighlight;
	}

	private void OnDestroy()
	{
		itemController.ItemSelected -= TryHighlight;
	}
	
	private void TryHighlight (int selectedID)
	{
		background.spriteName = selectedID == ItemID ? SelectedBgr : DefaultBgr;
		// The selected slot also hands its amount label to the controller as the spot where the
		// purchase particle effect plays.
		if (selectedID == ItemID)
			itemController.SetOnePos(Amount.transform);
	}
	
	public void UpdateAmount (int amount)
	{
		// Large counts are capped in the display: 150 shows "99+", while 99 shows "99".
		Amount.text = amount > 99 ? "99+" : amount.ToString ();
	}
	
	void OnClick ()
	{
		itemController.ShowDesc (ItemID);
		AzureSoundManager2D.PlaySFX ("SFX_ITEM_BUTTON");
	}
}
