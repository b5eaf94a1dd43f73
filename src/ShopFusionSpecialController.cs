/*
 * When a button is picked, the panel loads that id's FusionData from ZenvonixData.FusionDictionary
 * and shows its cost and sprites. The create button is enabled only if the player holds at least
 * one of each of the first three requirements. Confirm actions check the Sapphire balance, open
 * the dialog, then run SpecialFuse and the fusion animation. Handlers are attached to the static
 * button events in Start and detached in OnDestroy. The panel and the confirm dialog fade on their
 * own, each with its own flags.
 */
using UnityEngine;
using System.Collections;

public class ShopFusionSpecialController : MainMenuGUIController {

	public SpecialFusionAnimationController fusionAnim;

	public UIPanel panel;
	public BoxCollider blocker;

	public UISprite eqSprite;
	public UISprite[] items;
	public ShopFusionSpecialButton[] buttons;
	public UISprite[] materials;
	public UILabel cost;

	public ShopFusionSpecialButton lastButton;
	public BoxCollider createButtonCollider;
	public UISprite createButton;

	public UIPanel confirmPanel;
	public AzureTweener confirmTweener;
	public UIButton[] confirmButtons;

	/// <summary>
	/// Where the confirm dialog's animation stands, from 0 to the tweener's Duration. It is kept
	/// between runs, so reversing carries on from the current point.
	/// </summary>
	private float tC;
	private bool isAnimating;
	/// <summary>
	/// Set by UpdateInfo. HandleConfirmPressed reads it, so the panel must have been shown or a
	/// button pressed first.
	/// </summary>
	private FusionData lastData;
	private bool isAnimatingConfirm;
	private bool isShowingConfirm;
	/// <summary>
	/// Fetched lazily in UpdateSprite. UpdateInfo calls UpdateSprite before it reads player.
	/// </summary>
	private PlayerController player;
	private int selectedID = 58;
	
	private void Start () {
		ShopFusionSpecialButton.Pressed			+= HandlePressed;
		ShopFusionSpecialConfirmButton.ConfirmPressed 	+= HandleConfirmPressed;
	}

	private void OnDestroy () {
		ShopFusionSpecialButton.Pressed 		-= HandlePressed;
		ShopFusionSpecialConfirmButton.ConfirmPressed 	-= HandleConfirmPressed;
	}

	private void HandleConfirmPressed (ShopFusionSpecialConfirmButton.ACTION act) {
		switch (act) {
			case ShopFusionSpecialConfirmButton.ACTION.SHOW_CONFIRM:
				// A balance equal to the cost is enough.
				if (lastData.cost <= player.Sapphire)
				{
					ShowConfirm();
				}
				else 
				{
					NotEnoughJewelController.Show();
				}
			break;

			case ShopFusionSpecialConfirmButton.ACTION.HIDE_CONFIRM:
				HideConfirm();
			break;

			case ShopFusionSpecialConfirmButton.ACTION.CONFIRM:
				// Closes the dialog and fades out this panel, then applies the fusion and plays
				// its animation with the same data.
				HideConfirm();
				Hide();
				player.SpecialFuse(lastData);
				fusionAnim.Play(lastData);

			break;

			case ShopFusionSpecialConfirmButton.ACTION.CLOSE_FUSION:
				fusionAnim.Hide();
				// Show reruns UpdateInfo, so counts and costs reflect the fusion just made.
				Show();
			break;

		}
	}

	private void HandlePressed (ShopFusionSpecialButton but, int id) {
		// A null or destroyed button tests false, so on the first pick there is nothing to
		// deselect.
		if (lastButton) lastButton.SetSelected(false);
		but.SetSelected(true);
		lastButton = but;
		selectedID = lastButton.id;
		UpdateInfo();
	}

	public override Coroutine Show () {
		if (!isAnimating) {
			return StartCoroutine(StartShowing());
		}
		return null;
	}

	public override Coroutine Hide () {
		if (!isAnimating) {
			return StartCoroutine(StartHiding());
		}
		return null;
	}

	private void UpdateInfo () {
		lastData 		= ZenvonixData.FusionDictionary[selectedID];
		cost.text 		= "" + lastData.cost; 
		UpdateSprite(eqSprite, selectedID, true);

		for (int i = 0; i < items.Length; i++) {
			UpdateSprite(items[i], buttons[i].id, true);
		}

		// materials needs at least as many entries as requirements, and the check below reads
		// indices 0 to 2, so requirements must have at least three.
		for (int i = 0; i < lastData.requirements.Length; i++) {
			UpdateSprite(materials[i], lastData.requirements[i], true);
		}

		bool 	eqObtain = 	player.GetEquipAmount(lastData.requirements[0]) > 0 && 
							player.GetEquipAmount(lastData.requirements[1]) > 0 &&
							player.GetEquipAmount(lastData.requirements[2]) > 0;

		createButtonCollider.enabled 	= eqObtain;
		createButton.alpha 				= eqObtain ? 1 : 0.5f;
	}

	private void UpdateSprite (UISprite sprite, int id, bool updateColor) {
		EquipmentData data = ZenvonixData.EquipmentDictionary[id];

		// The atlas is loaded from Resources only when its name differs from the one already set.
		if (sprite.atlas.name != data.AtlasName) sprite.atlas = Resources.Load<UIAtlas>("Atlas/" + data.AtlasName);
		sprite.spriteName = data.Name + ".psd";

		if (!updateColor) return;

		if (!player) player = PlayerController.Instance;
		bool obtained = player.HasOwnedEquipment(id);
		
		// Owned with a count of 1 or more shows white. Owned with a count of 0 shows mid-grey. Not
		// owned shows the locked colour.
		if (obtained) {
			sprite.color = Color.white;
			if (player.GetEquipAmount(id) < 1) {
				sprite.color = new Color(0.5f, 0.5f, 0.5f, 1);
			}
		} else {
			sprite.color = ZenvonixConstants.COLOR_EQUIP_LOCKED;
		}
	}


	#region Confirm panel
	/// <summary>
	/// If an animation is already running, only the direction flips, because the loop reads
	/// isShowingConfirm on every frame.
	/// </summary>
	private void ShowConfirm () {
		isShowingConfirm = true;
		if (!isAnimatingConfirm) StartCoroutine(InterpolateConfirm());
	}

	private void HideConfirm () {
		isShowingConfirm = false;
		if (!isAnimatingConfirm) StartCoroutine(InterpolateConfirm());
	}

	private void EnableConfirmButton (bool enable) {
		for (int i = 0; i < confirmButtons.Length; i++) {
			confirmButtons[i].collider.enabled 	= enable;
			confirmButtons[i].enabled			= enable;
		}
	}

	private IEnumerator InterpolateConfirm () {
		isAnimatingConfirm = true;
		
		confirmPanel.gameObject.SetActive(true);
		// Confirm buttons stay disabled while the dialog moves, and are turned on at the end only
		// if it finished showing.
		EnableConfirmButton(false);

		float dur = confirmTweener.Duration;

		// Example: dur 0.4 and tC at 0.25 when hide is pressed. tC then falls by deltaTime each
		// frame, clamps at 0, and alpha goes from 0.625 down to 0.
		while (isShowingConfirm ? tC < dur : tC > 0) {
			tC += isShowingConfirm ? Time.deltaTime : -Time.deltaTime;
			
			if (isShowingConfirm ? tC > dur : tC < 0) {
				tC = isShowingConfirm ? dur : 0;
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

	#endregion

	private IEnumerator StartShowing () {
		isAnimating = true;

		panel.alpha = 0;
		panel.gameObject.SetActive(true);
		
		// The blocker collider is on while the panel fades, so clicks land on it.
		EnableBlocker(true);
		
		// lastButton must already be assigned here, since it is read without a check.
		selectedID = lastButton.id;
		UpdateInfo();

		yield return StartCoroutine(FadePanel(false));

		EnableBlocker(false);

		isAnimating = false;
	}

	private IEnumerator StartHiding () {
		isAnimating = true;

		EnableBlocker(true);
		yield return StartCoroutine(FadePanel(true));
		EnableBlocker(false);

		panel.gameObject.SetActive(false);

		isAnimating = false;
	}

	private void EnableBlocker (bool enable) {
		blocker.enabled = enable;
	}

	private IEnumerator FadePanel (bool fade) {
		float t = 0;
		// Unlike the shop's fade, this one always lasts a fixed 0.3 seconds.
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = fade ? (1 - t / dur) : (t / dur);
			yield return null;
		}
	}
}
