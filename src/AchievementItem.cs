/*
 * Shows one achievement's state in a list row and animates its claim. UpdateInfo reads the
 * completed, claimed and progress data for achievementID and sets the icon, badge, dark overlay,
 * texts, reward jewel and claim button. It stops this row's coroutines first, so a refresh cancels
 * a claim animation that is still running. Claim starts the animation only once, guarded by
 * isClaiming, and ends with UpdateInfo so the row shows its claimed state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementItem : MonoBehaviour {
	private const string emeraldIcon = "7.psd";
	private const string sapphireIcon = "GUI_SapphireCurrency";
	
	public UISprite icon;
	public UISprite notif;
	public UISprite jewelIcon;
	public UILabel title;
	public UILabel desc;
	public UILabel jewel;
	public UILabel progress;
	public UISprite dark;
	
	public GameObject claimButton;
	public ZenvonixAchievement.Achievement achievementID;
	
	private bool isClaiming;
	
	// Use this for initialization
	void Start () {
		UpdateInfo();
	}
	
	/// <summary>
	/// True only for a completed achievement whose reward has not been taken yet;
	/// AchievementController scans this to decide whether a claim is available.
	/// </summary>
	public bool CanBeClaimed { 
		get { return ZenvonixAchievement.IsCompleted(achievementID) && !ZenvonixAchievement.IsClaimed(achievementID); }
	}
	
	public void UpdateInfo() {
		StopAllCoroutines();
		isClaiming = false;
		
		bool claimed = ZenvonixAchievement.IsClaimed(achievementID);
		bool completed = ZenvonixAchievement.IsCompleted(achievementID);
		
		icon.spriteName = ZenvonixAchievement.AchievementIcon[achievementID];
		
		dark.gameObject.SetActive(false);
		
		// There are three states: a claimed row gets the second badge, a completed but unclaimed
		// row gets the first badge, and an incomplete row has no badge and is darkened.
		if (claimed) {
			notif.gameObject.SetActive(true);
			notif.spriteName = "GUI_Notification2";
		}
		else if (completed) {
			notif.gameObject.SetActive(true);
			notif.spriteName = "GUI_Notification1";
		}
		else {
			notif.gameObject.SetActive(false);
			dark.gameObject.SetActive(true);
		}
		
		title.text = HolyEmpireHelper.Capitalize(ZenvonixAchievement.AchievementName[achievementID]);
		desc.text = ZenvonixAchievement.AchievementDescription[achievementID];
		
		KeyValuePair<bool, int> reward = ZenvonixAchievement.Rewards[achievementID];
		jewelIcon.spriteName = reward.Key? emeraldIcon: sapphireIcon;
		jewel.text = reward.Value.ToString();
		
		bool p = completed && !claimed;
		claimButton.SetActive(p);
		claimButton.transform.localScale = Vector3.one;
		
		// The progress counter appears only on incomplete rows. A claimable row shows the button
		// instead, and a claimed row shows neither; resetting the scale undoes FadeButton's growth
		// to 1.25.
		progress.transform.parent.gameObject.SetActive(!p && !claimed);
		if (!claimed)
			progress.text = ZenvonixAchievement.GetProgress(achievementID) + "/" +ZenvonixAchievement.GetCompleteCount(achievementID);
	}
	
	public void Claim() {
		if (!isClaiming)
			StartCoroutine(StartClaiming());
	}
	
	private IEnumerator StartClaiming() {
		isClaiming = true;
		Coroutine swap = StartCoroutine(SwapNotif());
		Coroutine fade = StartCoroutine(FadeButton());
		
		// Both animations run at once, and waiting on each in turn ends after the longer one: 0.4
		// s for the badge against 0.3 s for the button.
		yield return swap;
		yield return fade;
		
		UpdateInfo();
		isClaiming = false;
	}
	
	private IEnumerator SwapNotif() {
		float t = 0;
		float dur = 0.15f;
		
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			notif.alpha = 1 - (t / dur);
			yield return null;
		}
		
		notif.spriteName = "GUI_Notification2";
		
		Vector3 target = Vector3.one;
		// After fading out over 0.15 s, the new badge fades back in while shrinking from double
		// size to normal over 0.25 s.
		Vector3 start = new Vector3(2, 2, 1);
		
		dur = 0.25f;
		t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			notif.alpha = t / dur;
			notif.transform.localScale = Vector3.Lerp(start, target, t / dur);
			
			yield return null;
		}
	}
	
	private IEnumerator FadeButton() {
		float t = 0;
		float dur = 0.3f;
		
		UIWidget sprite = claimButton.GetComponent<UIWidget>();
		
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			float i = t / dur;
			
			sprite.alpha = 1 - i;
			claimButton.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(1.25f, 1.25f, 1.25f), i);
			
			yield return null;
		}
	}
}
