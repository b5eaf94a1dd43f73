/*
 * Drives one row of the unit menu. Setting UnitID stores the id and refreshes the sprite, name,
 * stars and info labels from ZenvonixData and the player's ruler (ruler 0). UpdateInfo hides the
 * row while the ruler has the unit locked; otherwise it fills the labels and the price and sets
 * the buy handler to hire. Unlock plays a staggered animation that fades the lock out, swaps the
 * price, and tweens the info widgets in; isAnimating ignores further calls until the last info
 * tweener stops. The World property and Awake share one static WorldController across every row.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("World/UnitItem")]
public class UnitItem : MonoBehaviour {
	protected int unitID;

	public UISprite unitSprite;
	public UILabel unitName, unitLevel, totalUnit, unassignedUnit;
	public UILabel buttonLabel, cost;
	public UISprite costIcon;
	public UIButton buyButton;
	public UnitMenuButton buyButtonHandler;
	public UIButton expelButton;
	public bool canBeBought = true;
	public GameObject lockButton;
	public UISprite lockSprite;
	public AzureTweener lockTweener;
	public GameObject[] infos;
	public AzureTweener[] tweeners;
	public UISprite box;
	public Transform unitCountTransform;

	public GameObject[] stars;
	public Azure2DLayouter starLayouter;

	/// <summary>
	/// Assigning runs a full UpdateView, so the value must be a key in ZenvonixData.UnitDictionary
	/// and a valid entry of ZenvonixConstants.UNIT_COST, or the lookups fail.
	/// </summary>
	public int UnitID {
		get { return unitID; }
		set {
			unitID = value;
			UpdateView();
		}
	}

	/// <summary>
	/// Static, so one WorldController reference serves every UnitItem and subclass; the World
	/// property fetches it again while it is still null.
	/// </summary>
	protected static WorldController world;
	protected WorldController World {
		get {
			if (!world) world = WorldController.Instance;
			return world;
		}
	}

    private void Awake() {
        if (!world) world = WorldController.Instance;
    }

    void Start() { }

	public Transform UnitCountTransform {
		get { return unitCountTransform; }
	}

	protected void UpdateView() {
		bool isUnit = ZenvonixData.UnitDictionary[unitID].Category == 1;
		// The base UpdateInfo below sets the active state again from the ruler's own unlock check,
		// so for category 1 rows the ruler's answer is the one that stays.
		if (isUnit) gameObject.SetActive(Data.IsUnitUnlocked(unitID));
		string unitName = ZenvonixData.UnitDictionary[unitID].Name;
		unitSprite.spriteName = unitName;
		this.unitName.text = HolyEmpireHelper.Capitalize(unitName);
		// The unit's DeployCost is the number of stars shown.
		AdjustStar(ZenvonixData.UnitDictionary[unitID].DeployCost);
		UpdateInfo();
		// Runs after UpdateInfo, so a row that cannot be bought hides its button whatever UpdateInfo
		// chose; otherwise UpdateInfo's choice (a hero's revive button only while it is dead) stands.
		if (!canBeBought) buyButton.gameObject.SetActive(false);
	}

	public virtual void UpdateInfo() {
		Ruler ruler = World.GetRuler(0);
		unitLevel.text = "LEVEL " + ruler.GetCurrentUnitLevel(unitID);
		totalUnit.text = "HIRED: " + ruler.GetTotalUnitCount(unitID);
		unassignedUnit.text = "STANDBY: " + ruler.GetFreeUnitCount(unitID);
		bool isUnlocked = ruler.IsUnitUnlocked(unitID);
		if (!isUnlocked) {
			gameObject.SetActive(false);
		} else {
			if (!gameObject.activeSelf) gameObject.SetActive(true);
			unitSprite.color = Color.white;
			EnableInfos(true);
			Resource unitCost = ZenvonixConstants.UNIT_COST[unitID];
			// The price is shown in whichever resource is larger, and a tie goes to gold. For
			// example, gold 100 and stone 50 shows "100" with the gold icon, while gold 0 and
			// stone 80 shows "80" with the stone icon.
			bool isGold = unitCost.gold >= unitCost.stone;
			buttonLabel.text = ZenvonixData.UnitDictionary[unitID].Category == 2 ? "REVIVE" : "HIRE";
			cost.text = isGold ? unitCost.gold.ToString() : unitCost.stone.ToString();
			costIcon.spriteName = isGold ? "icongold.psd" : "iconstone.psd";
		}
		bool canExpel = ruler.CanExpel(unitID);
		// The collider decides whether the button can be clicked, so expel stays visible but inert
		// when CanExpel is false.
		expelButton.collider.enabled = canExpel;
		expelButton.defaultColor = Color.white;
		expelButton.UpdateColor(true);
		// Deactivating and then reactivating the object makes Unity run the button's disable and
		// enable handlers again after its color was changed.
		expelButton.gameObject.SetActive(false);
		expelButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Turns on the first cost stars and turns off the rest. For example, cost 3 with five stars
	/// shows stars 0 to 2. A cost of zero or less hides every star, and a cost at or above the
	/// array length shows all of them.
	/// </summary>
	protected void AdjustStar(int cost) {
		for (int i = 0; i < stars.Length; i++) {
			stars[i].SetActive(i < cost);
		}
		starLayouter.ApplyLayout();
	}

	/// <summary>
	/// When disabled, greys the box, hides the stars and points the buy handler at unlock. In both
	/// cases it hides the lock and sets the alpha of the label, icon and price back to 1, because
	/// SwapButton fades those widgets to alpha 0.
	/// </summary>
	private void EnableInfos(bool enable) {
		foreach (GameObject go in infos) go.SetActive(enable);
		box.color = enable ? Color.white : new Color(0.6f, 0.6f, 0.6f, 1.0f);
		buyButtonHandler.action = enable ? UnitMenuButton.ACTION.UNIT_BUY : UnitMenuButton.ACTION.UNIT_UNLOCK;
		if (!enable) AdjustStar(0);
		lockButton.SetActive(false);
		Color c = buttonLabel.color;
		c.a = 1.0f;
		buttonLabel.color = c;
		c = costIcon.color;
		c.a = 1.0f;
		costIcon.color = c;
		c = cost.color;
		c.a = 1.0f;
		cost.color = c;
	}

	bool isAnimating;
	public void Unlock() {
		if (!isAnimating) StartCoroutine(PlayUnlockAnimation());
	}

	/// <summary>
	/// SwapButton, the two color fades and ShowInfo run in parallel. Only the 0.5 s lock fade is
	/// awaited before the lock is hidden. The tweeners array must hold at least as many entries as
	/// infos, because ShowInfo indexes it by info index.
	/// </summary>
	IEnumerator PlayUnlockAnimation() {
		isAnimating = true;
		StartCoroutine(SwapButton());
		Color targetCol = lockSprite.color;
		targetCol.a = 0.0f;
		lockTweener.Reset();
		lockTweener.Tween();
		StartCoroutine(LerpColor(unitSprite, 0.3f, unitSprite.color, Color.white));
		StartCoroutine(LerpColor(box, 0.3f, box.color, Color.white));
		StartCoroutine(ShowInfo(0.15f));
		yield return StartCoroutine(LerpColor(lockSprite, 0.5f, lockSprite.color, targetCol));
		lockButton.SetActive(false);
		// The last tweener is the last one ShowInfo starts, so the animation counts as finished
		// only after every info widget has tweened in. This is polled every 0.1 s.
		while (tweeners[tweeners.Length - 1].IsTweening) {
			yield return new WaitForSeconds(0.1f);
		}
		isAnimating = false;
	}

	IEnumerator ShowInfo(float delay) {
		yield return new WaitForSeconds(delay);
		for (int i = 0; i < infos.Length; i++) {
			infos[i].SetActive(true);
			tweeners[i].Reset();
			tweeners[i].Tween();
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// All three widgets fade over the same 0.3 s, so waiting on the icon alone covers them all.
	/// The text, price and buy action change only while the widgets are invisible, and then they
	/// fade back in.
	/// </summary>
	IEnumerator SwapButton() {
		Color targetCol = buttonLabel.color;
		targetCol.a = 0f;
		StartCoroutine(LerpColor(buttonLabel, 0.3f, buttonLabel.color, targetCol));
		targetCol = cost.color;
		targetCol.a = 0f;
		StartCoroutine(LerpColor(cost, 0.3f, cost.color, targetCol));
		targetCol = costIcon.color;
		targetCol.a = 0f;
		yield return StartCoroutine(LerpColor(costIcon, 0.3f, costIcon.color, targetCol));
		Resource unitCost = ZenvonixConstants.UNIT_COST[unitID];
		bool isGold = unitCost.gold >= unitCost.stone;
		buttonLabel.text = ZenvonixData.UnitDictionary[unitID].Category == 2 ? "REVIVE" : "HIRE";
		cost.text = isGold ? unitCost.gold.ToString() : unitCost.stone.ToString();
		costIcon.spriteName = isGold ? "icongold.psd" : "iconstone.psd";
		buyButtonHandler.action = UnitMenuButton.ACTION.UNIT_BUY;
		targetCol = buttonLabel.color;
		targetCol.a = 1f;
		StartCoroutine(LerpColor(buttonLabel, 0.3f, buttonLabel.color, targetCol));
		targetCol = cost.color;
		targetCol.a = 1f;
		StartCoroutine(LerpColor(cost, 0.3f, cost.color, targetCol));
		targetCol = costIcon.color;
		targetCol.a = 1f;
		yield return StartCoroutine(LerpColor(costIcon, 0.3f, costIcon.color, targetCol));
	}

	/// <summary>
	/// t advances by frame time and is clamped to dur, so the last frame lands exactly on
	/// targetCol. For example, dur 0.3 with 0.1 s frames gives 1/3, 2/3 and 1. A dur of zero or
	/// less sets no color.
	/// </summary>
	IEnumerator LerpColor(UIWidget widget, float dur, Color startCol, Color targetCol) {
		float t = 0.0f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			widget.color = Color.Lerp(startCol, targetCol, t / dur);
			yield return null;
		}
	}
}
