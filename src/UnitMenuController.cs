/*
 * Owns the unit menu panel. Start assigns fixed unit IDs to the rows, and the hero rows take the
 * ruler's hero IDs. Show and Hide fade the panel through one Animate coroutine whose progress t is
 * shared by both directions. Buy, unlock, expel and revive requests from the buttons go to
 * WorldController; on success the row is refreshed and a +1 or -1 particle plays on its count
 * transform.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("World/UnitMenuController")]
public class UnitMenuController : MonoBehaviour {
	public UnitItem[] UnitHeroes;
	public UnitItem[] UnitItems;
	public UnitItem[] UnitItems2;
	public UnitItem UnitDuelist;
	public UIPanel panel;
	public UIScrollView scroll;
	public Azure2DLayouter layouter;
	public ParticleSystem[] ones;
	public ParticleSystem minusOne;

	static WorldController world;
    public UnitStatusMenuController statusController;
    public GameObject ExpelWindow;

	bool isAnimating;
	public bool IsAnimating {
		get { return isAnimating; }
	}
	private void Awake() {
		if (!world) world = WorldController.Instance;
	}

	/// <summary>
	/// Fixed mapping of rows to unit IDs; hero rows take the player's hero IDs.
	/// </summary>
	void UpdateTab() {
		UnitItems[0].UnitID = 1;
		UnitItems[1].UnitID = 2;
		UnitItems[2].UnitID = 3;
		UnitItems[3].UnitID = 4;
		UnitItems2[0].UnitID = 5;
		UnitItems2[1].UnitID = 6;
		UnitItems2[2].UnitID = 7;
		UnitItems2[3].UnitID = 8;
		UnitHeroes[0].UnitID = world.GetRuler(0).Hero1ID;
		UnitHeroes[1].UnitID = world.GetRuler(0).Hero2ID;
		UnitDuelist.UnitID = 23;
	}

	void Start() {
		UpdateTab();
	}

	private void ShowOnes(Transform par) {
        int ind = -1;
        // The last idle +1 particle is chosen. If all of them are playing, no particle is shown.
        for (int i = 0; i < ones.Length; i++) if (!ones[i].isPlaying) ind = i;
        if (ind > -1) {
			ones[ind].transform.parent = par;
			ones[ind].transform.localPosition = Vector3.zero;
			ones[ind].Play();
		}
	}

	private void ShowMinusOne(Transform par) {
		// There is a single -1 particle; it is reparented on each expel, so a second expel
		// restarts it on the new row.
		minusOne.transform.parent = par;
		minusOne.transform.localPosition = Vector3.zero;
		minusOne.Play();
	}

	private void HideOnes() {
		for (int i = 0; i < ones.Length; i++) ones[i].Stop();
		minusOne.Stop();
	}

	bool isShowing;
	public void Show() {
		if (!isShowing) {
			panel.gameObject.SetActive(true);
			isShowing = true;
			// Show or Hide during an animation only flips isShowing. The running loop stops at the
			// current t and the fade then runs in the new direction from there.
			if (!isAnimating) StartCoroutine(Animate());
		}
	}

	public void Hide() {
		if (isShowing) {
			isShowing = false;
			if (!isAnimating) StartCoroutine(Animate());
		}
	}

	float t;
	public AnimationCurve fadeCurve;
	float dur = 0.3f;
	/// <summary>
	/// Showing waits one frame, then refreshes every row and resets the scroll before fading in. t
	/// is a field, so a reversal continues from where the fade stopped.
	/// </summary>
	IEnumerator Animate() {
		isAnimating = true;
		if (isShowing) {
			yield return null;
            UpdateAllItems();
			scroll.ResetPosition();
			while (t < dur && isShowing) {
				t += Time.deltaTime;
				if (t > dur) t = dur;
				Interpolate();
				yield return null;
			}
		} else {
			while (t > 0.0f && !isShowing) {
				t -= Time.deltaTime;
				if (t < 0.0f) t = 0.0f;
				Interpolate();
				yield return null;
			}
			if (!isShowing) HideOnes();
		}
		isAnimating = false;
		// Continues in the new direction after a reversal. For example, if showing reaches t = 0.2
		// and Hide is called, the loop exits, and since t > 0 a new Animate fades out starting
		// from 0.2.
		if (isShowing ? t < dur : t > 0.0f) StartCoroutine(Animate());
	}

	void Interpolate() {
        // t/dur runs from 0 to 1, and fadeCurve maps that ratio to panel alpha.
        panel.alpha = fadeCurve.Evaluate(t / dur);
	}

	public void UnlockUnit(UnitItem item) {
		if (world.UnlockUnit(item.UnitID)) item.Unlock();
	}

	public void BuyUnit(UnitItem item) {
		if (world.BuyUnit(item.UnitID)) {
			item.UpdateInfo();
			ShowOnes(item.UnitCountTransform);
		}
	}

	public void Expel(UnitItem item) {
		// Closes the confirm window first, then refreshes the row and plays -1 on it.
		HideExpelWindow();
		world.Expel(item.UnitID);
		item.UpdateInfo();
		ShowMinusOne(item.UnitCountTransform);
	}

	public void Revive(UnitItem hero) {
		// The cast requires revive requests to come only from UnitItemHero rows.
		if (world.Revive(hero.UnitID)) {
			((UnitItemHero)hero).Revive();
		}
	}

    public void ShowExpelWindow() {
        StartCoroutine(StartShowingExpelWindow());
    }

    IEnumerator StartShowingExpelWindow() {
        ExpelWindow.SetActive(true);
        yield return null;
    }

    public void HideExpelWindow() {
        StartCoroutine(StartHidingExpelWindow());
    }

    IEnumerator StartHidingExpelWindow() {
        ExpelWindow.SetActive(false);
        yield return null;
    }

    public void UpdateInfo(int unitID) {
        statusController.ShowStatus(unitID, world.GetRuler(0));
    }

    void UpdateAllItems() {
		for (int i = 0; i < UnitHeroes.Length; i++) UnitHeroes[i].UpdateInfo();
		for (int i = 0; i < UnitItems.Length; i++) UnitItems[i].UpdateInfo();
        for (int i = 0; i < UnitItems2.Length; i++) UnitItems2[i].UpdateInfo();
		UnitDuelist.UpdateInfo();
        layouter.ApplyLayout();
    }
}
