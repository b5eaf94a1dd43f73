/*
 * Runs a fusion shop screen: it fades its panel in and out, shows the stats and fuse cost of the
 * picked equipment, and drives a confirm-then-fuse flow. Start subscribes to three static events
 * (item picked, tab picked, fuse button action) and OnDestroy removes them, so the handlers run
 * only when those events fire. A picked item is kept in lastItem, which the fuse actions read, and
 * isSafe, set by SetSafe, chooses sapphire or emerald costs for both the shown price and the
 * charge. Confirming charges the player, calls Fuse, hides this screen and plays the fusion
 * animation; closing it reopens the screen and selects the new item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopFusionController : MainMenuGUIController {
	
	private const string normalStore = "NOrmAL FUSION";
	private const string safeStore = "SAFE FUSION";
	
	public bool IsAnimating {
		get { return isAnimating; }
	}

	public UIPanel panel;
	
	public UILabel menuTitle;
	public UILabel equipName;
	public UILabel[] equipDescs;
	public UISprite equipSprite;
	
	public UILabel equipButtonLabel;
	public UILabel fuseCostLabel;
	public GameObject fuseButton;

	public GameObject emeraldIcon;
	public GameObject sapphireIcon;
	
	public Azure2DLayouter layout;
	public Transform[] itemStats;

	public Shader defaultShader;
	public UIAtlas[] atlases;
	
	public GameObject equipmentRoot;
	public UIDragScrollView scrollViewBgr;

	public MainEquipmentTab[] tabs;

	public UIPanel confirmPanel;
	private UIButton[] confirmButtons;
	public AzureTweener confirmTweener;
	public UILabel successRate;
	private bool isAnimatingConfirm = false;
	private bool isShowingConfirm = false;
	/// <summary>
	/// Confirm fade progress in seconds, clamped to 0..confirmTweener.Duration; it persists between
	/// runs, so a reversed fade resumes from where it stopped.
	/// </summary>
	private float tC = 0f;
	
	private MainEquipmentTab lastTab;
	private MainEquipmentItem lastItem;

	private bool isSafe = false;

	private bool isAnimating = false;
		
	private bool shouldShow = false;
	/// <summary>
	/// Main panel fade progress in seconds, clamped to 0..0.2; alpha is t divided by 0.2.
	/// </summary>
	private float t = 0.0f;

	private FusionResult fuseResult;
	
	private PlayerController player;
	private FusionAnimationController fusion;

	/// <summary>
	/// The events are static, so without removing the handlers a destroyed controller would still
	/// be called.
	/// </summary>
	private void OnDestroy() {
		MainEquipmentItem.EquipmentSelected -= HandleEquipmentSelected;
		MainEquipmentTab.TabSelected -= HandleTabSelected;
		ShopFusionFuseButton.ButtonPressed -= HandleFuseButton;
	}

	private void Start() {
		player = GameObject.FindObjectOfType<PlayerController>();
		fusion = GameObject.FindObjectOfType<FusionAnimationController>();
		// Passing true includes inactive children, so the buttons are found while the confirm
		// panel is hidden.
		confirmButtons = confirmPanel.GetComponentsInChildren<UIButton>(true);
		MainEquipmentItem.EquipmentSelected += HandleEquipmentSelected;
		MainEquipmentTab.TabSelected += HandleTabSelected;
		ShopFusionFuseButton.ButtonPressed += HandleFuseButton;
	}
	
	/// <summary>
	/// The fuse cost label is only refreshed in HandleEquipmentSelected, so a currency switch shows
	/// its price after the next selection.
	/// </summary>
	public void SetSafe(bool safe) {
		this.isSafe = safe;
		emeraldIcon.SetActive(!safe);
		sapphireIcon.SetActive(safe);
		menuTitle.text = safe ? safeStore : normalStore;
	}
	
	/// <summary>
	/// While a fade runs the call is ignored and null is returned, so callers waiting on the
	/// coroutine must allow for null.
	/// </summary>
	public override Coroutine Show() {
		if(isAnimating == false) {
			shouldShow = true;
			AzureSoundManager2D.SetBGMVolume(0.4f, true);
			for(int i=0; i<atlases.Length; ++i) {
				atlases[i].spriteMaterial.shader = defaultShader;
			}
			equipmentRoot.SetActive(true);
			// The fade switches the panel on first, so the items have refreshed their counts when the first one is picked.
			Coroutine fade = StartCoroutine(Interpolate());
			AutoSelectTab();
			return fade;
		}
		return null;
	}

	public override Coroutine Hide() {
		if(isAnimating == false) {
			shouldShow = false;
			AzureSoundManager2D.SetBGMVolume(1f, true);
			return StartCoroutine(Interpolate());
		}
		return null;
	}

	/// <summary>
	/// shouldShow sets the direction; t moves by the frame time toward 0.2 or 0 and is clamped.
	/// Showing from 0 with 0.05 second frames gives alpha 0.25, 0.5, 0.75 and 1 over four frames.
	/// The panel is switched on first so a fade-out is visible, and switched off at the end only
	/// when hiding.
	/// </summary>
	private System.Collections.IEnumerator Interpolate() {
		isAnimating = true;	
		panel.gameObject.SetActive(true);
		
		float dur = 0.2f;
		while((shouldShow) ? t < dur : t > 0f) {
			t += (shouldShow) ? Time.deltaTime : -Time.deltaTime;
			if((shouldShow) ? t > dur : t < 0f) {
				t = (shouldShow) ? dur : 0f;
			}
			panel.alpha = t / dur;
			yield return null;
		}
		
		panel.gameObject.SetActive(shouldShow);
		isAnimating = false;
	}

	/// <summary>
	/// The rate is printed as given with a percent sign. If a confirm fade is already running only
	/// the flag changes, and the running loop, which reads isShowingConfirm every frame, reverses
	/// from its current tC.
	/// </summary>
	private void ShowConfirm(float rate) {
		isShowingConfirm = true;
		successRate.text = "Success Rate: "+rate+"%";
		if(isAnimatingConfirm == false) {
			StartCoroutine(InterpolateConfirm());
		}
	}
	
	private void HideConfirm() {
		isShowingConfirm = false;
		if(isAnimatingConfirm == false) {
			StartCoroutine(InterpolateConfirm());
		}
	}
	
	private void EnableConfirmButton(bool enable) {
		for(int i=0; i<confirmButtons.Length; ++i) {
			confirmButtons[i].collider.enabled = enable;
			confirmButtons[i].enabled = enable;
		}
	}

	/// <summary>
	/// The buttons stay disabled for the whole fade so nothing can be pressed mid-animation, and
	/// are enabled at the end only if the panel finished shown.
	/// </summary>
	private System.Collections.IEnumerator InterpolateConfirm() {
		isAnimatingConfirm = true;
		confirmPanel.gameObject.SetActive(true);
		EnableConfirmButton(false);
		
		float dur = confirmTweener.Duration;
		while((isShowingConfirm) ? tC < dur : tC > 0f) {
			tC += (isShowingConfirm) ? Time.deltaTime : -Time.deltaTime;
			if((isShowingConfirm) ? tC > dur : tC < 0f) {
				tC = (isShowingConfirm) ? dur : 0f;
			}
			confirmPanel.alpha = tC / dur;
			confirmTweener.Interpolate(tC);
			yield return null;
		}
		
		confirmPanel.gameObject.SetActive(isShowingConfirm);
		EnableConfirmButton(isShowingConfirm);
		isAnimatingConfirm = false;
		yield return null;
	}

	/// <summary>
	/// TRY_FUSE only checks that the player can pay and opens the confirm panel; the currency is
	/// taken in CONFIRM_FUSE, which looks the cost up again from lastItem and isSafe.
	/// </summary>
	private void HandleFuseButton(ShopFusionFuseButton.ACTION action) {
		switch(action) {
		case ShopFusionFuseButton.ACTION.TRY_FUSE:
			if(lastItem == null) return;
			// The equipment dictionary and the cost tables are indexed directly, so a missing id
			// or rarity throws here.
			EquipmentData data = ZenvonixData.EquipmentDictionary[lastItem.id];
			int cost = (isSafe) ? 
				ZenvonixConstants.FUSION_COST_SAPPHIRE[data.Rarity] : ZenvonixConstants.FUSION_COST_EMERALD[data.Rarity];
			if((isSafe ? player.CanReduceSapphire(cost) : player.CanReduceEmerald(cost)) == true) {
				ShowConfirm(ZenvonixConstants.FUSION_SUCCESS_RATE[data.Rarity]);
			}
			else {
				NotEnoughJewelController.Show();
			}
			break;
		case ShopFusionFuseButton.ACTION.CANCEL_FUSE:
			HideConfirm();
			break;
		case ShopFusionFuseButton.ACTION.CONFIRM_FUSE:
			if(lastItem == null) return;
			
			EquipmentData ee = ZenvonixData.EquipmentDictionary[lastItem.id];
			int cc = (isSafe) ? 
				ZenvonixConstants.FUSION_COST_SAPPHIRE[ee.Rarity] : ZenvonixConstants.FUSION_COST_EMERALD[ee.Rarity];
			if(isSafe) {
				player.ReduceSapphire(cc);
			}
			else {
				player.ReduceEmerald(cc);
			}
			
			// The result is kept until CLOSE_FUSION so the reopened screen can select the newly
			// made item.
			fuseResult = player.Fuse(ee.ID, isSafe);
			HideConfirm();
			
			Hide();

			fusion.Play(fuseResult.FusedID, fuseResult.NewItemID, fuseResult.IsSafe);
			break;
		case ShopFusionFuseButton.ACTION.CLOSE_FUSION:
			// Closing is ignored while the animation still plays, so the screen cannot reopen over
			// it.
			if(fusion.IsPlaying) return;
			fusion.Hide();
			Show();
			if(fuseResult != null) {
				SelectItem(fuseResult.NewItemID);
				fuseResult = null;
			}
			break;
		}
	}

	/// <summary>
	/// The fuse button is hidden first and shown again only for an owned item whose rarity has a
	/// cost in the current table. Its collider is on only when OwnedAmount exceeds 1; with exactly
	/// one copy the button is visible with the need-two label but cannot be clicked.
	/// </summary>
	private void HandleEquipmentSelected(MainEquipmentItem eq) {
		if(lastItem) {
			lastItem.Unhighlight();
		}
		eq.Highlight();
		lastItem = eq;
		
		EquipmentData data = ZenvonixData.EquipmentDictionary[eq.id];
		equipSprite.atlas = eq.Atlas;
		// Sprite names are the item name with ".psd" appended.
		equipSprite.spriteName = data.Name+".psd";
		fuseButton.SetActive(false);
		if(eq.Owned) {			
			equipName.text = HolyEmpireHelper.Capitalize(data.Name);
			UpdateDesc(data, eq.Owned);
			
			equipSprite.color = Color.white;
			Dictionary<int, int> cosMap = (isSafe) ? 
				ZenvonixConstants.FUSION_COST_SAPPHIRE : ZenvonixConstants.FUSION_COST_EMERALD;
			if(cosMap.ContainsKey(data.Rarity)) {
				bool hasTwo = eq.OwnedAmount > 1;
				equipButtonLabel.text = hasTwo ? "FUSE" : "NEED TwO SAmE ITEm";
				fuseCostLabel.text = cosMap[data.Rarity].ToString();
				fuseButton.collider.enabled = hasTwo;
				fuseButton.SetActive(true);
			}
		}
		else {
			equipName.text = "UNKNOwN";
			UpdateDesc(data, eq.Owned);
			equipSprite.color = ZenvonixConstants.COLOR_EQUIP_LOCKED;
		}
	}
	
	private void UpdateDesc(EquipmentData data, bool owned) {
		int index = 0;
		if(index<6 && data.Damage != 0) {
			string sign = (data.Damage > 0) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "DAMAGE  "+sign+data.Damage : "???";
			index++;
		}
		if(index<6 && data.HP != 0) {
			string sign = (data.HP > 0) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "MAX HP "+sign+data.HP : "???"; 
			index++;
		}
		
		if(index<6 && data.AP != 0) {
			string sign = (data.AP > 0) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "MAX AP "+sign+data.AP : "???"; 
			index++;
		}
		if(index<6 && data.RegenAP != 0){
			string sign = (data.RegenAP > 0) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "AP REGEN "+sign+data.RegenAP : "???";
			index++;
		}
		
		if(index<6 && data.Evasion != 0f) {
			string sign = (data.Evasion > 0f) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "EVA    "+sign+data.Evasion : "???";
			index++;
		}
		if(index<6 && data.Accuracy != 0f) {
			string sign = (data.Accuracy > 0f) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "ACC    "+sign+data.Accuracy : "???";
			index++;
		}
		if(index<6 && data.AntiStun) {
			equipDescs[index].text = (owned) ? "ANTI-STUN" : "???";
			index++;
		}
		if(index<6 && data.AntiPoison) {
			equipDescs[index].text = (owned) ? "ANTI-POISON" : "???";
			index++;
		}
		if(index<6 && data.AntiSilence) {
			equipDescs[index].text = (owned) ? "ANTI-SILENCE" : "???";
			index++;
		}
		
		if(index<6 && data.CR != 0f) {
			string sign = (data.CR > 0f) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "CRT RATE "+sign+data.CR : "???";
			index++;
		}
		if(index<6 && data.CD != 0f) {
			string sign = (data.CD > 0f) ? "+" : string.Empty;
			equipDescs[index].text = (owned) ? "CRT DMG "+sign+data.CD+"%" : "???";
			index++;
		}
		
		// Only the first index entries of itemStats are switched on and handed to the layouter;
		// the rest are hidden.
		List<Transform> usedTransforms = new List<Transform>();
		for(int i=0; i<itemStats.Length; ++i) {
			if(i < index) {
				itemStats[i].gameObject.SetActive(true);
				usedTransforms.Add(itemStats[i]);
			}
			else {
				itemStats[i].gameObject.SetActive(false);
			}
		}
		layout.ApplyLayout(usedTransforms, 3);
	}

	/// <summary>
	/// Pointing the background drag at the new tab's scroll view makes dragging the background
	/// scroll the visible tab.
	/// </summary>
	private void HandleTabSelected(MainEquipmentTab eqTab) {
		if(lastTab) {
			lastTab.Hide();
		}
		eqTab.Show();
		lastTab = eqTab;
		scrollViewBgr.scrollView = lastTab.scrollView;
	}
	
	/// <summary>
	/// The first pass asks each tab in order for its first item; only if every tab declines does a
	/// second pass look for the first owned item. Each pass stops at the first tab that succeeds.
	/// </summary>
	private void AutoSelectTab() {
		bool result = false;
		for(int i=0; i<tabs.Length; ++i) {
			if(tabs[i].HighlightFirstItem()) {
				result = true;
				break;
			}
		}
		if(result == false) {
			for(int i=0; i<tabs.Length; ++i) {
				if(tabs[i].HighlightFirstOwnedItem()) {
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Stops at the first tab that reports highlighting the id; if none does, nothing is selected.
	/// </summary>
	private void SelectItem(int id) {
		for(int i=0; i<tabs.Length; ++i) {
			if(tabs[i].HighlightItem(id)) {
				break;
			}
		}
	}
}
