/*
 * Controls the chest shop screen: it fades the shop in and out and completes purchases raised by
 * the chest buttons. A purchase re-checks and deducts emerald or sapphire, hides the shop, opens a
 * box through PlayerController and raises BoxPurchased with the chest sprite, the reward ID and a
 * callback that shows the shop again. Show and Hide are ignored while a fade runs, and the
 * Animated event reports when a fade ends.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ShopChestController : MainMenuGUIController
{
	public AzureTweener tweener;
	public GameObject root;
	public UIPanel panel;
	public UIScrollView scroll;
	public GameObject epicBox;
	public GameObject charBox;
	public GameObject promoBox;

	PlayerController player;

	public UIDragScrollView[] drags;

	bool isAnimating = false;
	bool isShowing = false;
	float t = 0.0f;

	/// <summary>
	/// Raised only through IsAnimating; Interpolate sets the field directly at its start, so
	/// Animated fires once a fade ends, with false.
	/// </summary>
	public static event System.Action<bool> Animated;

	public bool IsAnimating
	{
		set
		{
			isAnimating = value;
			if(Animated != null) Animated(isAnimating);
		}
	}

	public static event Action<string, int, System.Action> BoxPurchased;

	void OnDestroy ()
	{
		ShopChestButton.ChestPurchased -= HandleChestPurchased;
	}

	void Start ()
	{
		ShopChestButton.ChestPurchased += HandleChestPurchased;
		if(!player) player = GameObject.FindObjectOfType<PlayerController>();
	}

	void HandleChestPurchased (ShopChestButton.ACTION action)
	{
		// Purchases that arrive mid-fade are dropped without charging.
		if(isAnimating) return;
		int price = ZenvonixConstants.SHOP_PRICE[action];
		// Character, random legend and starter chests cost sapphire; all other actions cost
		// emerald.
		bool emerald = true;
		switch(action)
		{
		case ShopChestButton.ACTION.CHEST_CHARACTER:
		case ShopChestButton.ACTION.CHEST_RANDOM_LEGEND:
		case ShopChestButton.ACTION.CHEST_STARTER:
			emerald = false;
			break;
		}

		// Affordability is checked again here, since the balance may have changed during the
		// 2-second confirm.
		if(emerald ? player.CanReduceEmerald(price) : player.CanReduceSapphire(price))
		{
			if(emerald)
			{
				player.ReduceEmerald(price);
			}
			else
			{
				player.ReduceSapphire(price);
			}

			AzureSoundManager2D.PlaySFX("SFX_Purchase");

			switch(action)
			{
			case ShopChestButton.ACTION.CHEST_COMMON:
				Hide();
				// The box is opened and its reward ID taken at the moment the event is raised,
				// before any listener animates it.
				if (BoxPurchased != null) BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.COMMON], player.OpenEquipmentBox(0), PurchasedCallback);
				break;
			case ShopChestButton.ACTION.CHEST_UNCOMMON:
				Hide();
				if (BoxPurchased != null) BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.UNCOMMON], player.OpenEquipmentBox(1), PurchasedCallback);
				break;
			case ShopChestButton.ACTION.CHEST_RARE:
				Hide();
				if (BoxPurchased != null) BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.RARE], player.OpenEquipmentBox(2), PurchasedCallback);
				break;
			case ShopChestButton.ACTION.CHEST_EPIC:
			Hide();
				if (BoxPurchased != null) BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.EPIC], player.OpenEquipmentBox(3), PurchasedCallback);
				break;
			case ShopChestButton.ACTION.CHEST_CHARACTER:
				Hide();
				if (BoxPurchased != null) BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER], player.OpenHeroBox(), PurchasedCallback);
				break;
			case ShopChestButton.ACTION.CHEST_RANDOM_LEGEND:
				Hide();
				if (BoxPurchased != null) BoxPurchased(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.LEGEND], player.OpenMysteryBox(), PurchasedCallback);
				break;
			case ShopChestButton.ACTION.CHEST_STARTER:
				// The starter chest deducts its price and plays the sound, but neither hides the
				// shop nor raises BoxPurchased.
				break;
			}
		}
	}

	public override Coroutine Show()
	{
		if(!isAnimating)
		{
			isShowing = true;
			// Background music is turned down to 0.4 while the shop is open and back to full when
			// it is hidden.
			AzureSoundManager2D.SetBGMVolume(0.4f, true);
			return StartCoroutine(Interpolate());
		}
		return null;
	}

	public override Coroutine Hide()
	{
		if(!isAnimating)
		{
			isShowing = false;
			AzureSoundManager2D.SetBGMVolume(1f, true);
			return StartCoroutine(Interpolate());
		}
		return null;
	}

	void PurchasedCallback()
	{
		Show();
	}

	void EnableDrag(bool enable)
	{
		if(drags == null) return;
		for(int i = 0; i < drags.Length; i++)
		{
			drags[i].enabled = enable;
		}
	}
	
	IEnumerator Interpolate()
	{
		isAnimating = true;
		root.SetActive(true);
		EnableDrag(false);
		// Any running chest confirmation is cancelled at the start of both show and hide.
		ShopChestButton.StopConfirming();
		if(isShowing)
		{
			// The character box is offered only while at least one hero is still locked.
			charBox.SetActive((Data.GetLockedHero().Count > 0));
			promoBox.SetActive(false);
		}
		scroll.ResetPosition();
		// Waits one frame after resetting the scroll before the tween starts.
		yield return null;

		float duration = tweener.Duration;
		while(isShowing ? t < duration : t > 0.0f)
		{
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			// Clamps t to the tween duration when showing or to 0 when hiding; t is a field, so
			// each fade starts from where the last one stopped.
			if(isShowing ? t > duration : t < 0.0f) t = isShowing ? duration : 0.0f;

			panel.alpha = t/duration;
			tweener.Interpolate(t);

			yield return null;
		}

		scroll.ResetPosition();
		root.SetActive(isShowing);
		EnableDrag(isShowing);
		IsAnimating = false;
	}
}
