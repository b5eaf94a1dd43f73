/*
 * Drives the achievements panel. It fades and tweens the panel in or out, refreshes every
 * AchievementItem under the scroll view, colours the page dots for the centred group, and pays out
 * rewards when a claim button fires. Start subscribes to the claim event and the centring
 * callback, gathers items including inactive ones, then raises Loaded; OnDestroy removes both
 * subscriptions. The static instance set in Awake lets other code ask whether a reward is waiting
 * without holding a reference. Show and Hide share the progress value t, so a Hide starts from
 * wherever the last Show stopped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementController : MainMenuGUIController {
	public static event System.Action Loaded;
	
	public AzureTweener tweener;
	public UIPanel panel;
	public UIScrollView scroll;
	public UISprite[] dots;
	public GameObject[] groups;
	public UICenterOnChild centerer;
	public Transform startPos;											//Where the scroll should be on first-slide
	public Transform endPos;											//Where the scroll should be on last-slide
	
	public UIDragScrollView[] drags;
	
	private PlayerController player;
	
	private AchievementItem[] achievements;
	
	private bool isAnimating;
	public bool IsAnimating{
		set { isAnimating = value; }
	}
	
	private bool isShowing;
	/// <summary>
	/// Elapsed animation time kept between Show and Hide, running from 0 when hidden to the
	/// tweener's duration when fully shown.
	/// </summary>
	private float t;
	
	private static AchievementController instance;
	
	void OnDestroy() {
		AchievementClaimButton.ButtonPressed -= HandleButtonPressed;
		centerer.onFinished -= UpdateDots;
		instance = null;
	}

	void Awake() {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		AchievementClaimButton.ButtonPressed += HandleButtonPressed;
		centerer.onFinished += UpdateDots;

		if (!player) player = GameObject.FindObjectOfType<PlayerController>();
		
		achievements = scroll.gameObject.GetComponentsInChildren<AchievementItem>(true);
		
		if (Loaded != null) Loaded();
	}
	
	private void UpdateAchievements() {
		for (int i = 0; i < achievements.Length; i++) {
			achievements[i].UpdateInfo();
		}
	}
	
	private void EnableDrag(bool enable) {
		if (drags == null) return;
		
		for (int i = 0; i < drags.Length; i++) {
			drags[i].enabled = enable;
		}
	}
	
	private void UpdateDots() {
		GameObject target = centerer.centeredObject;
		
		// Before any centring has finished there is no centred object, so the first group's dot is
		// lit.
		if (target == null)
			target = groups[0];
		
		for (int i = 0; i < dots.Length; i++) {
			// Dots and groups are paired by index: the dot whose group is centred turns white and
			// the others grey.
			dots[i].color = (groups[i] == target)? Color.white: new Color(0.5f, 0.5f, 0.5f);
		}
	}
	
	private void HandleButtonPressed(AchievementItem item) {
		// Claims are ignored while the panel animates, so the item's claim animation and the
		// reward only happen once the panel is settled.
		if (isAnimating) return;
		item.Claim();
		
		KeyValuePair<bool, int> reward = ZenvonixAchievement.Claim(item.achievementID);
		
		// A true key pays emeralds and a false key pays sapphires, the same choice AchievementItem
		// uses for the reward icon.
		if (reward.Key) {
			player.AddEmerald(reward.Value);
		}
		else {
			player.AddSapphire(reward.Value);
		}
	}
	
	private bool CanClaim() {
		if (achievements == null) return false;
		
		bool canClaim = false;
		for (int i = 0; i < achievements.Length; i++) {
			if (achievements[i].CanBeClaimed) {
				canClaim = true;
				break;
			}
		}
		return canClaim;		
	}
	
	public static bool ClaimAvailable() {
		if (instance != null) return instance.CanClaim();
		return false;
	}
	
	public override Coroutine Show() {
		if (!isAnimating) {
			isShowing = true;
			return StartCoroutine(Interpolate());
		}
		return null;
	}
	
	public override Coroutine Hide() {
		if (!isAnimating) {
			isShowing = false;
			return StartCoroutine(Interpolate());
		}
		return null;
	}
	
	IEnumerator Interpolate() {
		isAnimating = true;
		panel.gameObject.SetActive(true);
		
		EnableDrag(false);
		
		scroll.ResetPosition();
		UpdateAchievements();
		
		UpdateDots();
		
		float duration = tweener.Duration;
		
		// Example: with a 0.5 s tweener stopped halfway (t = 0.25), Hide counts t down to 0 over
		// about 0.25 s while alpha falls from 0.5 to 0.
		while (isShowing ? t < duration : t > 0) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			if (isShowing ? t > duration : t < 0)
				t = isShowing ? duration : 0;
			
			panel.alpha = t / duration;
			tweener.Interpolate(t);
			
			yield return null;
		}
		
		panel.gameObject.SetActive(isShowing);
		EnableDrag(isShowing);
		IsAnimating = false;
	}
}
