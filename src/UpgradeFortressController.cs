/*
 * Fills and animates a popup that previews the selected fortress's next level. Show reads
 * world.SelectedFortress and writes the next level's name, sprite, damage reduction and upgrade
 * cost, plus the income or population rows that apply to the fortress type. It marks costs that
 * cannot be paid in red and then fades the panel in. Each visible value row gets an arrow
 * animation coroutine that keeps looping while this component runs. Upgrade asks ruler 0 to
 * upgrade the selected fortress, then calls UnShow, which fades and tweens the panel out before
 * deactivating it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/UpgradeFortressController")]
public class UpgradeFortressController : WorldManager {
	const string goldIcon = "icongold.psd";
	const string stoneIcon = "iconstone.psd";

	public UILabel fortressName;
	public UILabel costGold;
	public UILabel costStone;
	public UIButton upgradeButton;

	public UISprite castleSprite;

	public UILabel resource1Value;
	public UILabel resource2Value;

	public UILabel nextReduction;
	public AzureTweener reductionArrow;

	public AzureTweener resource1Arrow;
	public UISprite resource1Icon;
	public AzureTweener resource2Arrow;
	public UISprite resource2Icon;

	public AzureTweener populationArrow;
	public UILabel populationValue;

	public Azure2DLayouter layouter;

	public AzureTweener tweener;
	public UIPanel panel;

	/// <summary>
	/// Empty override, so the base class's Start body does not run for this component.
	/// </summary>
	protected override void Start () {

	}
	/// <summary>
	/// Every table lookup uses Level+1, so Show expects a fortress below its top level; for a level
	/// 2 fortress it reads the entries at index 3.
	/// </summary>
	public void Show() {
		Fortress fort = world.SelectedFortress;
		panel.gameObject.SetActive(true);
		
		fortressName.text = "LEVEL "+(fort.Level+1);
		castleSprite.spriteName = ZenvonixConstants.FORTRESS_SPRITE_NAMES[fort.type][fort.Level+1];
		nextReduction.text = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[fort.type][fort.Level+1].ToString()+"%";
		StartCoroutine(AnimateArrow(reductionArrow));

		Resource upgradeCost = fort.GetLevelUpCost();
		costGold.text = upgradeCost.gold.ToString();
		costStone.text = upgradeCost.stone.ToString();

		// The type decides which rows stay visible: a capital shows gold, stone and population; a
		// gold or stone fortress shows only row 1, with its single resource; special and
		// stronghold fortresses show gold and stone.
		switch (fort.type) {
		case FORTRESS_TYPE.CAPITAL:
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.gold.ToString();
			resource1Icon.spriteName = goldIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));

			resource2Arrow.transform.parent.gameObject.SetActive(true);
			resource2Value.text = fort.NextIncome.stone.ToString();
			resource2Icon.spriteName = stoneIcon;
			StartCoroutine(AnimateArrow(resource2Arrow));

			populationArrow.transform.parent.gameObject.SetActive(true);
			populationValue.text = ZenvonixConstants.CAPITAL_POPULATION[fort.Level+1].ToString();
			StartCoroutine(AnimateArrow(populationArrow));
			break;
		case FORTRESS_TYPE.GOLD:
			populationArrow.transform.parent.gameObject.SetActive(false);
			resource2Arrow.transform.parent.gameObject.SetActive(false);
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.gold.ToString();
			resource1Icon.spriteName = goldIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));
			break;
		case FORTRESS_TYPE.STONE:
			populationArrow.transform.parent.gameObject.SetActive(false);
			resource2Arrow.transform.parent.gameObject.SetActive(false);
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.stone.ToString();
			resource1Icon.spriteName = stoneIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));
			break;
		case FORTRESS_TYPE.SPECIAL:
		case FORTRESS_TYPE.STRONGHOLD:
			populationArrow.transform.parent.gameObject.SetActive(false);
			resource2Arrow.transform.parent.gameObject.SetActive(true);
			resource1Arrow.transform.parent.gameObject.SetActive(true);
			resource1Value.text = fort.NextIncome.gold.ToString();
			resource2Value.text = fort.NextIncome.stone.ToString();
			resource1Icon.spriteName = goldIcon;
			resource2Icon.spriteName = stoneIcon;
			StartCoroutine(AnimateArrow(resource1Arrow));
			StartCoroutine(AnimateArrow(resource2Arrow));
			break;
		}
		// Runs after the rows are toggled, so the layout matches the rows that are now active.
		layouter.ApplyLayout();

		// Compares the cost against the totals of the ruler at index 0, one resource at a time; 80
		// gold against a gold cost of 100 turns the gold label red and makes the button
		// unclickable.
		Resource res = world.GetRuler(0).TotalResources;
		bool enough = true;
		if (res.gold < upgradeCost.gold) {
			costGold.color = Color.red;
			enough = false;
		}else{
			costGold.color = Color.white;
		}

		if (res.stone < upgradeCost.stone) {
			costStone.color = Color.red;
			enough = false;
		}else{
			costStone.color = Color.white;
		}
		upgradeButton.collider.enabled = enough;
	
		// Turning the object off and on makes Unity run its OnDisable and OnEnable callbacks
		// again.
		upgradeButton.gameObject.SetActive(false);
		upgradeButton.gameObject.SetActive(true);
		StartCoroutine(StartShowing());
	}

	IEnumerator StartShowing() {
		tweener.Reset();
		tweener.Tween();

		float t = 0;
		float dur = .3f;
		panel.alpha = 0;
		// Clamping t to dur makes the last frame land exactly on alpha 1; halfway through, at t =
		// 0.15, alpha is 0.5.
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = t/dur;
			yield return null;
		}
		while (tweener.IsTweening) yield return null;
	}
	public void UnShow() {
		StartCoroutine(StartUnShowing());
	}
	IEnumerator StartUnShowing() {
		tweener.TweenBack();

		float t = 0;
		float dur = .3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = 1 - (t/dur);
			yield return null;
		}
		while (tweener.IsTweening) yield return null;

		// Deactivates only after both the fade and the tween have finished, so the closing
		// animation plays in full.
		panel.gameObject.SetActive(false);
	}

	IEnumerator AnimateArrow(AzureTweener arrow) {
		// Inactive arrows get no loop; an active arrow's tween is reset and replayed for as long
		// as this component's coroutines run.
		if (arrow.gameObject.activeSelf) {
			while (true) {
				arrow.Reset();
				arrow.Tween();
				while (arrow.IsTweening) {
					yield return arrow.duration;
				}
			}
		}
	}
	public void Upgrade() {
		// Skips the request while another fortress upgrade is under way.
		if (!world.IsUpgradingFortress){
			world.GetRuler(0).UpgradeFortress(world.SelectedFortress);
			world.SelectedFortress = world.SelectedFortress;
			UnShow();
		}
	}
}
