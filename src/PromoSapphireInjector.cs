/*
 * Shows a promo offer each time the object is enabled, unless Data.LoadPromo2 reports it as
 * bought. While the offer is shown, it listens for the sapphire4 purchase. A purchase adds the
 * base sapphire amount once more, saves the promo flag and hides the offer. The registered flag
 * keeps the handler subscribed at most once and lets OnDestroy unsubscribe it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PromoSapphireInjector : MonoBehaviour {
	// one way to inject script: dynamic-click, do something, and call
	// 	delegate with "easier" calling path.

	public UILabel value;
	public GameObject promo;
	bool registered = false;

	void Start() {
	}
	
	void OnEnable() {
		StartCoroutine(Activate());
	}
	
	void Show() {
		promo.gameObject.SetActive(true);
		// While the promo is shown, the label displays twice the base amount; Hide puts the base
		// amount back.
		value.text = "" + ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4] * 2;
		RegisterPurchase();
	}
	
	void Hide() {
		promo.gameObject.SetActive(false);
		value.text = "" + ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4];
		Unregister();
	}
	
	IEnumerator Activate() {
		bool bought = Data.LoadPromo2();
		
		if (bought) {
			Hide();
		} else {
			yield return null;
			Show();
		}
	}
		
	void RegisterPurchase() {
		if (!registered) {
			AzureIAP.ProductBought += HandleProductBought;
			registered = true;
		}
	}
	
	void OnDestroy() {
		Unregister();
	}
	
	void Unregister() {
		if (registered) {
			AzureIAP.ProductBought -= HandleProductBought;
			registered = false;
		}
	}

	void HandleProductBought(string id) {
		switch(id) {
		case "sapphire4":
			PlayerController.Instance.AddSapphire(ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4]);
			Data.SavePromo2();
			Hide();
			break;
		}
	}
	
}
