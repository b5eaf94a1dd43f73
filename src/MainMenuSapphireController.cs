/*
 * Keeps a label showing the player's sapphire count and flashes it red and white when the shop
 * reports too few sapphires. The count is seeded from the PlayerController found at start and then
 * follows its static change event; both subscriptions are removed on destroy.
 */
using UnityEngine;
using System.Collections;

public class MainMenuSapphireController : MonoBehaviour {

	public UILabel sapphireAmount;

	private bool isBlinking;

	private void Start() {
		var con = FindObjectOfType<PlayerController>();
		HandleSapphireChanged(con.Sapphire);
		PlayerController.SapphireChanged += HandleSapphireChanged;
		ShopJewelController.NotEnoughSapphire += HandleNotEnoughSapphire;
	}

	private void OnDestroy() {
		PlayerController.SapphireChanged -= HandleSapphireChanged;
		ShopJewelController.NotEnoughSapphire -= HandleNotEnoughSapphire;
	}

	private void HandleNotEnoughSapphire() {
		// A flash that is already running is not restarted, so repeated events during the
		// one-second blink are ignored.
		if (!isBlinking) {
			StartCoroutine(StartBlinkingLabel(sapphireAmount));
		}
	}

	private void HandleSapphireChanged(int amount) {
		var max = 999999;
		var tempCoin = amount > max ? max : amount;
		// The display is capped, so 1500000 shows as 999,999; zero is written out because the
		// "#,#" format turns 0 into an empty string.
		sapphireAmount.text = amount == 0 ? "0" : tempCoin.ToString("#,#");
	}

	private IEnumerator StartBlinkingLabel(UILabel label) {
		isBlinking = true;
		var times = 5;
		float duration = 1f;
		// 1 * 0.5 / 5 gives 0.1 s per step, and doubling to 10 steps gives five white/red cycles
		// lasting one second.
		float waitTime = duration * 0.5f / times;
		times *= 2;

		for (int z = 0; z < times; z++) {
			label.color = z % 2 == 0 ? Color.white : Color.red;
			yield return new WaitForSeconds(waitTime);
		}

		label.color = Color.white;
		isBlinking = false;
	}
}
