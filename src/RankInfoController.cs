/*
 * Tracks the player's rank from experience points against the rank table and keeps a progress bar
 * and level label current. It also animates an info window that shows either the rank's stats or a
 * level-up sequence. Experience arrives through PlayerController's loaded and changed events; a
 * change records the previous rank so TryLevelUp can later play the level-up. Every show, hide and
 * animation coroutine sets IsAnimatingProgress while it runs, which raises ProgressAnimated and
 * makes Show, Hide and Animate return null instead of overlapping. Upgrades refresh the stat
 * labels, and a go-to-store press closes the window if it is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RankInfoController : MainMenuGUIController {
	
	public LevelUpBonusController levelBonus;
	public UILabel level;
	public UILabel progressLabel;	// 100%
	public UISprite progressBar;
	public UISprite infoBackground;
	public AzureTweener shieldTweener;
	public ParticleSystem shieldLight;
	public GameObject lightSpin;
	public UILabel infoLevel;
	public UILabel infoTitle;
	public UILabel infoGP;
	public UILabel infoHP;
	public UILabel infoDMG;
	public UILabel infoEVA;
	public UILabel infoACC;
	
	public UIPanel panel;
	public AzureTweener infoWindowTweener;
	public AzureTweener infoPaperTweener;
	public GameObject infoRoot;
	
	public static event Action<bool> ProgressAnimated;
	public static event Action LeveledUp;
	
	/// <summary>
	/// The full progress bar width, read once in Awake; the bar is later sized as a fraction of it.
	/// </summary>
	float barLength;
	int currentRank = 1;
	/// <summary>
	/// The rank before the latest experience change; TryLevelUp animates only when this is below
	/// currentRank.
	/// </summary>
	int lastRank = 0;
	float actualGP;
	float bgrAlpha = 0.75f;	// background alpha
	bool isAnimatingProgress = false;
	
	public int CurrentRank{
	    get{
	        return currentRank;
	    }
	}
	
	/// <summary>
	/// Write-only; every assignment is broadcast through ProgressAnimated, even when the value is
	/// unchanged.
	/// </summary>
	public bool IsAnimatingProgress {
		set {
			isAnimatingProgress = value;
			
			if (ProgressAnimated != null) {
				ProgressAnimated(isAnimatingProgress);
			}
		}
	}
	
	PlayerController player;
	void Awake() {
		barLength = progressBar.width;
		
		// Found once here; Start reads its EXP as the starting experience.
		player = FindObjectOfType<PlayerController>();
		PlayerController.EXPLoaded += HandleGPLoaded;
	}
	
	void Start() {
		PlayerController.EXPChanged += HandleGPChanged;
		UpgradeBonusController.Upgraded += UpdateValue;
		NotEnoughJewelButton.ButtonPressed += HandleButtonPressed;
		// Seeds experience from the player so the bar is correct before any event arrives.
		actualGP = player.EXP;
		UpdateInstantRankProgress();
	}

	/// <summary>
	/// The events are static, so each handler is removed here; otherwise the events would keep
	/// calling this destroyed controller.
	/// </summary>
	void OnDestroy() {
		PlayerController.EXPChanged -= HandleGPChanged;
		PlayerController.EXPLoaded -= HandleGPLoaded;
		UpgradeBonusController.Upgraded -= UpdateValue;
		NotEnoughJewelButton.ButtonPressed -= HandleButtonPressed;
	}
	
	void HandleButtonPressed(NotEnoughJewelButton.ACTION act) {
		switch (act) {
		case NotEnoughJewelButton.ACTION.GO_TO_STORE:
			// wont remain in hero select
			if (infoRoot.activeSelf) {
				Hide();
			}
			break;
		}
	}
	
	void HandleGPLoaded(int gp) {
		actualGP = gp;
		UpdateInstantRankProgress();
	}
	
	/// <summary>
	/// Saves the rank before this change for TryLevelUp, then recomputes currentRank and refreshes
	/// the bar.
	/// </summary>
	void HandleGPChanged(int currentGP) {
		lastRank = currentRank;
		actualGP = currentGP;
		
		// Walks the ranks in enumeration order, keeping the ID of each rank whose requirement is
		// met and stopping at the first unmet one. For example, ranks 1 to 3 needing 0, 100 and
		// 300 give rank 2 at 150 experience.
		foreach (RankData data in ZenvonixData.RankDictionary.Values) {
			if (actualGP >= data.RequiredEXP) {
				currentRank = data.ID;
			} else {
				break;
			}
		}
		
		UpdateInstantRankProgress();
	}
	
	void UpdateInstantRankProgress() {
		// Same walk as in HandleGPChanged. currentRank is never reset, so if even the first
		// requirement is unmet it keeps its earlier value.
		foreach (RankData data in ZenvonixData.RankDictionary.Values) {
			if (actualGP >= data.RequiredEXP) {
				currentRank = data.ID;
			} else {
				break;
			}
		}
				
		// With a next rank, progress is the fraction of the gap between the two requirements. For
		// example, 150 experience between 100 and 300 gives 0.25: a quarter-width bar and "25%".
		if (ZenvonixData.RankDictionary.ContainsKey(currentRank + 1)) {
			float thisRank = ZenvonixData.RankDictionary[currentRank].RequiredEXP;
			float nextRank = ZenvonixData.RankDictionary[currentRank + 1].RequiredEXP;
			float progress = (actualGP - thisRank) / (nextRank - thisRank);
			
			progressBar.width = (int)(barLength * progress);
			progressLabel.text = (int)(progress * 100) + "%";
			level.text = currentRank.ToString();
		} else {
			// max rank
			progressBar.width = (int)(barLength);
			progressLabel.text = "MAX";
			level.text = "MAX";
		}
		
		// Both mastery achievements are reported with the current rank on every refresh, including
		// loads and each experience change.
		ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.Mastery1, currentRank);
		ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.Mastery2, currentRank);
	}
	
	/// <summary>
	/// Returns the animation coroutine only when the last experience change raised the rank;
	/// otherwise it returns null. Callers can yield on the result either way.
	/// </summary>
	public Coroutine TryLevelUp() {
		if (lastRank < currentRank) {
			return Animate();
		}		
		
		return null;
	}
    
    /// <summary>
    /// Turns touch on or off for every UICamera in the scene; used to block input while a level-up
    /// may play.
    /// </summary>
    void EnableInput(bool enable) {
        UICamera[] cameras = FindObjectsOfType<UICamera>();
        
        for (int i = 0; i < cameras.Length; i++) {
            cameras[i].useTouch = enable;
        }
    }
	
	Coroutine Animate(){
		if (!isAnimatingProgress) {
		    return StartCoroutine(StartUpdatingProgress());
		}
		
		return null;
	}
	
	/// <summary>
	/// Plays the level-up window only when a rank after lastRank exists and its requirement is met.
	/// Touch input stays disabled until that finishes.
	/// </summary>
	IEnumerator StartUpdatingProgress() {
		IsAnimatingProgress = true;
		EnableInput(false);
		
		if (ZenvonixData.RankDictionary.ContainsKey(lastRank + 1)) {
			// can level up
			if (actualGP >= ZenvonixData.RankDictionary[lastRank + 1].RequiredEXP) {
				yield return StartCoroutine(StartShowingLevelUp());
			}
		}
		
		EnableInput(true);
		IsAnimatingProgress = false;
	}
	
	/// <summary>
	/// Opens the window on the old rank's stats and fades it in. It then plays light and sound,
	/// switches each label to the new rank, plays the bonus and raises LeveledUp.
	/// </summary>
	IEnumerator StartShowingLevelUp() {
		IsAnimatingProgress = true;
		
		infoRoot.SetActive(true);
		
		float t = 0, duration = 0.25f;
		
		infoWindowTweener.Reset();
		
		// A lastRank missing from the table, such as its starting 0, falls back to rank 1.
		if(!ZenvonixData.RankDictionary.ContainsKey(this.lastRank)){
			lastRank = 1;
		}
		
		RankData data = ZenvonixData.RankDictionary[this.lastRank];
		
		// set initial blabla
		infoLevel.text = (lastRank >= ZenvonixData.RankDictionary.Count) ? "MAX" : lastRank.ToString();
		infoTitle.text = data.TitleName;
		// Experience shows as 0 below 1, as 999,999,999 above one billion, and otherwise with
		// thousands separators. The explicit "0" is needed because the "#,#" format prints nothing
		// for zero.
		if (actualGP < 1) {
		    infoGP.text = "0";
		} else if (actualGP > 1000000000f) {
			infoGP.text = "999,999,999";
		} else {
		    infoGP.text = ((int)actualGP).ToString("#,#");
		}
		
		int bonus;
		// Each stat shows the rank bonus plus the current upgrade bonus truncated to an int, or
		// "-" when that total is not above zero.
		bonus = data.Bonus.HP + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP);
		infoHP.text = bonus > 0 ? "+" + bonus : "-";
		bonus = data.Bonus.DMG + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG);
		infoDMG.text = bonus > 0 ? "+" + bonus : "-";
		bonus = (int)(data.Bonus.EVA + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA));
		infoEVA.text = bonus > 0 ? "+" + bonus : "-";
		bonus = (int)(data.Bonus.ACC + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC));
		infoACC.text = bonus > 0 ? "+" + bonus : "-";
		
		// animate window - tween and alpha
		infoWindowTweener.Tween();
		
		// Fades the background up to bgrAlpha and the panel up to full over 0.25 s. Clamping t
		// makes the last frame land exactly on the end values.
		while (t < duration) {
			t += Time.deltaTime;
			if (t > duration) t = duration;
			
			infoBackground.alpha = t / duration * bgrAlpha;
			panel.alpha = t / duration;
			
			yield return null;
		}
		
		// Polls the window tween every half second until it finishes.
		while (infoWindowTweener.IsTweening) {
			yield return new WaitForSeconds(0.5f);
		}
		
		// animate blabla
		RankData newData = ZenvonixData.RankDictionary[currentRank];
		
		// A rank at or above the number of table entries shows as MAX.
		bool isMaxed = (currentRank >= ZenvonixData.RankDictionary.Count);
		
		
		// levelup light and sound
		AzureSoundManager2D.PlaySFX("SFX_Levelup");
		shieldTweener.Tween();
		lightSpin.SetActive(true);
		shieldLight.gameObject.SetActive(true);
		shieldLight.Play();
		
		// Each label fades to its new value in turn: level and title always, then only the stats
		// whose rank bonus grows, with the upgrade bonus added. Stats that don't grow keep the
		// totals set earlier.
		yield return StartCoroutine(SwitchLabel(infoLevel, isMaxed ? "MAX" : currentRank.ToString()));
		yield return StartCoroutine(SwitchLabel(infoTitle, newData.TitleName));
		
		// display only new stats
		if (newData.Bonus.HP > data.Bonus.HP) {
			yield return StartCoroutine(SwitchLabel(infoHP, "+" + (newData.Bonus.HP + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP))));
		}
		
		if (newData.Bonus.DMG > data.Bonus.DMG) {
			yield return StartCoroutine(SwitchLabel(infoDMG, "+" + (newData.Bonus.DMG + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG))));
		}
		
		if (newData.Bonus.EVA > data.Bonus.EVA) {
			yield return StartCoroutine(SwitchLabel(infoEVA, "+" + (newData.Bonus.EVA + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA))));
		}
		
		if (newData.Bonus.ACC > data.Bonus.ACC) {
			yield return StartCoroutine(SwitchLabel(infoACC, "+" + (newData.Bonus.ACC + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC))));
		}
		
		// Then Leveled
		yield return ShowGetBonus(true);
		IsAnimatingProgress = false;
		
		if (LeveledUp != null) {
            LeveledUp();
		}
	}
	
	/// <summary>
	/// Fades the label out over 0.33 s and swaps the text while it is invisible. It then fades back
	/// in while shrinking from 1.3 times its starting scale back to that scale.
	/// </summary>
	IEnumerator SwitchLabel(UILabel label, string newText) {
		// for fade out, then fade in
		float duration = 0.33f;
		float t = duration;
		
		// tween scale
		Vector3 startScale = label.transform.localScale;
		Vector3 endScale = startScale * 1.3f;
		
		while(t > 0f) {
			t -= Time.deltaTime;
			if (t < 0) t = 0;
			label.alpha = t / duration;
		    yield return null;
		}
		
		label.text = newText;
		
		while(t < duration) {
			t += Time.deltaTime;
			if (t > duration) t = duration;
			label.alpha = t / duration;
			// reverse tween.. back -> forth
			label.transform.localScale = Vector3.Lerp(endScale, startScale, t / duration);
		    yield return null;
		}
	}
	
	/// <summary>
	/// Returns null without opening while any animation is running.
	/// </summary>
	public override Coroutine Show() {
		if (!isAnimatingProgress) {
			return StartCoroutine(StartShowingInfo());
		}
		
		return null;
	}
	
	/// <summary>
	/// Fills the info labels for the current rank without animation. It also runs on every upgrade,
	/// so an open window stays current.
	/// </summary>
	void UpdateValue() {
		RankData data = ZenvonixData.RankDictionary[currentRank];
		
		// set initial blabla
		infoLevel.text = (currentRank >= ZenvonixData.RankDictionary.Count) ? "MAX" : currentRank.ToString();
		infoTitle.text = data.TitleName;
		if (actualGP < 1) {
			infoGP.text = "0";
		} else if (actualGP > 1000000000f) {
			infoGP.text = "999,999,999";
		} else {
			infoGP.text = ((int)actualGP).ToString("#,#");
		}
		
		int bonus;
		
		bonus = data.Bonus.HP + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP);
		infoHP.text = bonus > 0 ? "+" + bonus : "-";
		bonus = data.Bonus.DMG + (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG);
		infoDMG.text = bonus > 0 ? "+" + bonus : "-";
		bonus = (int)(data.Bonus.EVA + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA));
		infoEVA.text = bonus > 0 ? "+" + bonus : "-";
		bonus = (int)(data.Bonus.ACC + UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC));
		infoACC.text = bonus > 0 ? "+" + bonus : "-";
	}
	
	/// <summary>
	/// Plays four bonuses after a level-up and none on a plain open. If Data.LoadLevelup returns
	/// false, it plays four per rank above the first instead, e.g. 16 at rank 5. Returns null when
	/// the count is zero or less.
	/// </summary>
	Coroutine ShowGetBonus(bool leveledUp) {
		int bonusCount = leveledUp ? 4 : 0;
		
		if (!Data.LoadLevelup()) {
		    // 4 bonus per level
		    bonusCount = (currentRank-1) * 4;
		}
		
		if (bonusCount > 0) {
			return levelBonus.Play(bonusCount);
		}
		
		return null;
	}
	
	/// <summary>
	/// Opens the window on current values with the level-up lights off, restarting both tweens and
	/// fading in as the level-up does. It then plays any bonuses ShowGetBonus chooses.
	/// </summary>
	IEnumerator StartShowingInfo() {
		IsAnimatingProgress = true;
		
		infoRoot.SetActive(true);
		lightSpin.SetActive(false);
		
		shieldLight.gameObject.SetActive(false);
		
		float t = 0, duration = 0.25f;
		
		infoWindowTweener.Reset();
		infoPaperTweener.Reset();
		UpdateValue();
		
		// animate window - tween and alpha
		infoWindowTweener.Tween();
		infoPaperTweener.Tween();
		
		while (t < duration) {
			t += Time.deltaTime;
			if (t > duration) t = duration;
			
			infoBackground.alpha = t / duration * bgrAlpha;
			panel.alpha = t / duration;
			
			yield return null;
		}
		
		// wait for animated tween return values
		while (infoWindowTweener.IsTweening) {
			yield return new WaitForSeconds(0.1f);
		}

		// Show get bonus
		yield return ShowGetBonus(false);
		
		IsAnimatingProgress = false;		
	}
	
	public override Coroutine Hide() {
		if (!isAnimatingProgress) {
		    return StartCoroutine(StartHidingInfo());
		}
		
		return null;
	}
	
	/// <summary>
	/// Fades out over the window tween's duration plus 0.2 s while both tweens run backward, then
	/// waits for both to finish. The window is deactivated one frame after the animation flag
	/// clears.
	/// </summary>
	IEnumerator StartHidingInfo() {
		IsAnimatingProgress = true;
		
		float duration = infoWindowTweener.Duration + 0.2f;
		float t = duration;
		
		infoWindowTweener.TweenBack();
		infoPaperTweener.TweenBack();
		
		while (t > 0f) {
			t -= Time.deltaTime;
			if (t < 0) t = 0;
			
			infoBackground.alpha = t / duration * bgrAlpha;
			panel.alpha = t / duration;
			
			yield return null;
		}
		
		while (infoWindowTweener.IsTweening) {
			yield return null;
		}
		
		while (infoPaperTweener.IsTweening) {
			yield return null;
		}
		
		IsAnimatingProgress = false;
		
		yield return null;
		
		infoRoot.SetActive(false);
	}
}
