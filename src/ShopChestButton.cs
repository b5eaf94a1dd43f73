/*
 * Runs a shop chest button: a click checks that the player can pay in the currency for that chest,
 * then shows a confirm widget that fades in over 0.2 seconds and fills a bar over 2 seconds before
 * raising ChestPurchased. A static lastActive reference lets only one button confirm at a time,
 * and StopConfirming cancels it from elsewhere.
 */
using UnityEngine;
using System;
using System.Collections;

public class ShopChestButton : MonoBehaviour
{	
	public ACTION action;
	public UILabel priceLabel;
	public UIWidget confirm;
	public UISprite progressBar;
	bool isConfirming = false;
	/// <summary>
	/// Shared by every button and looked up once, by the first button to start.
	/// </summary>
	static PlayerController player;
	static ShopChestButton lastActive;

	public static event System.Action<ACTION> ChestPurchased;

	// Use this for initialization
	void Start ()
	{
		if(!player) player = GameObject.FindObjectOfType<PlayerController>();
		// The "#,#" format groups thousands in the price.
		priceLabel.text = ZenvonixConstants.SHOP_PRICE[action].ToString("#,#");
		confirm.gameObject.SetActive(false);
	}

	void OnClick()
	{
		ShowConfirm();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
	}

	void ShowConfirm()
	{
		// A click on a button that is already confirming is ignored.
		if(!isConfirming)
		{
			// Cancels the countdown running on another button before this one may start.
			if(lastActive != this) StopConfirming();
			bool enoughMoney = false;
			switch(action)
			{
			case ACTION.CHEST_COMMON:
			case ACTION.CHEST_UNCOMMON:
			case ACTION.CHEST_RARE:
			case ACTION.CHEST_EPIC:
				enoughMoney = player.CanReduceEmerald(ZenvonixConstants.SHOP_PRICE[action]);
				break;
			case ACTION.CHEST_CHARACTER:
			// Every action not listed here leaves enoughMoney false, so the not-enough popup is
			// shown.
			case ACTION.CHEST_RANDOM_LEGEND:
			case ACTION.CHEST_STARTER:
				enoughMoney = player.CanReduceSapphire(ZenvonixConstants.SHOP_PRICE[action]);
				break;
			}

			if(enoughMoney)
			{
				StartCoroutine(StartConfirming());
			}
			else
			{
				NotEnoughJewelController.Show();
			}
		}
	}

	void CancelConfirm()
	{
		// Stopping all coroutines halts the countdown so ChestPurchased is never raised for it.
		StopAllCoroutines();
		isConfirming = false;
		confirm.gameObject.SetActive(false);
	}

	public static void StopConfirming()
	{
		if(lastActive != null)
		{
			lastActive.CancelConfirm();
		}
	}

	IEnumerator StartConfirming()
	{
		isConfirming = true;
		lastActive = this;

		confirm.gameObject.SetActive(true);
		progressBar.fillAmount = 0;
		float t = 0;
		float dur = 0.2f;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;

			confirm.alpha = t/dur;

			yield return null;
		}

		t = 0;
		dur = 2.0f;
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;

			progressBar.fillAmount = t/dur;

			yield return null;
		}

		// The purchase is raised only after the full 2-second bar; cancelling before then buys
		// nothing.
		if(ChestPurchased != null) ChestPurchased(action);

		isConfirming = false;
		confirm.gameObject.SetActive(false);
	}


	public enum ACTION
	{
		CHEST_COMMON = 1,
		CHEST_UNCOMMON = 2,
		CHEST_RARE = 3,
		CHEST_EPIC = 4,
		CHEST_EPIC2 = 7,
		CHEST_CHARACTER = 5,
		CHEST_RANDOM_LEGEND = 6,
		CHEST_STARTER = 90
	}
}
