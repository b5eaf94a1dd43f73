/*
 * Runs the battle menu's top screen. Show and Hide fade the panel and drive the NPC tweener from
 * the shared time t, and the dungeon entry is locked or unlocked from saved stage data. UpdateLock
 * runs on each Show and after an unlock, and sets both the lock overlay and the action the dungeon
 * button triggers. The unlock flow is ShowUnlock, which fades in the confirmation, then Unlock,
 * which first hides the confirmation and then plays the lock-breaking tween, sound and fade.
 * isAnimating makes Show and Hide do nothing while any of these animations run.
 */
using UnityEngine;
using System.Collections;

public class BattleTopController : MainMenuGUIController {
	public UIPanel panel;
	
	public AzureTweener npcTweener;
	public AzureTweener[] tweeners;
	
	public UIPanel unlockConfirm;
	
	public GameObject dungeonLock;
	public UILabel unlockDesc;
	public MainMenuButton dungeonButton;
	public AzureTweener lockTweener;
	
	private bool isAnimating;
	public bool IsAnimating { 
		get { return isAnimating; } 
	}
	
	private bool isShowing;
	private float t;
	
	// Use this for initialization
	void Start () {
	}
	
	public override Coroutine Show() {
		if (!isAnimating) {
			isShowing = true;
			UpdateLock();
			return StartCoroutine(StartAnimating());
		}
		return null;
	}
	
	private void UpdateLock() {
		bool unlocked = Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON);
		dungeonLock.SetActive(!unlocked);
		dungeonButton.action = unlocked? MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON: MainMenuButton.ACTION.SHOW_UNLOCK_DUNGEON;
	}
	
	public override Coroutine Hide() {
		if (!isAnimating) {
			isShowing = false;
			// Hiding the screen also closes any open unlock confirmation at once, without fading
			// it.
			unlockConfirm.gameObject.SetActive(false);
			return StartCoroutine(StartAnimating());
		}
		return null;
	}
	
	IEnumerator StartAnimating() {
		isAnimating = true;
		
		float dur = npcTweener.Duration;
		
		panel.gameObject.SetActive(true);
		while (isShowing ? t < dur : t > 0) {
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			if (isShowing ? t > dur : t < 0)
				t = isShowing ? dur : 0;
			
			panel.alpha = t / dur;

			npcTweener.Interpolate(t);
			
			yield return null;
		}
		panel.gameObject.SetActive(isShowing);
		isAnimating = false;
		yield break;
	}
	
	public Coroutine ShowUnlock() {
		return StartCoroutine(StartShowUnlock());
	}
	
	public Coroutine HideUnlock() {
		return StartCoroutine(StartHideUnlock());
	}
	
	public Coroutine Unlock() {
		return StartCoroutine(StartUnlock());
	}
	
	private IEnumerator StartUnlock() {
		// Waits for the confirmation to fade out; if it is already inactive, this returns
		// immediately.
		yield return HideUnlock();
		
		UISprite lockSprite = dungeonLock.GetComponent<UISprite>();
		float dur = lockTweener.Duration;
		
		lockTweener.Reset();
		lockTweener.Tween();
		AzureSoundManager2D.PlaySFX("SFX_Unlocked");
		
		float t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			
			lockSprite.alpha = 1 - t / dur;
			yield return null;	
		}
		
		// The lock sprite fades over the tweener's duration, but the tween is polled separately
		// and the lock is only removed once it also reports it has stopped.
		while (lockTweener.IsTweening)
			yield return null;
		
		dungeonLock.SetActive(false);
		UpdateLock();
	}
	
	private IEnumerator StartShowUnlock() {
		isAnimating = true;
		
		unlockDesc.text = ZenvonixConstants.DUNGEON_UNLOCK_TEXT;
		unlockConfirm.gameObject.SetActive(true);
		
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t =dur;
			
			unlockConfirm.alpha = t / dur;
			yield return null;
		}
		
		isAnimating = false;
	}
	
	private IEnumerator StartHideUnlock() {
		// When the confirmation is already closed there is nothing to fade, and isAnimating is
		// left as it was.
		if (!unlockConfirm.gameObject.activeSelf)
			yield break;
		
		isAnimating = true;
		
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t =dur;
			
			unlockConfirm.alpha = 1 - t / dur;
			yield return null;
		}
		
		unlockConfirm.gameObject.SetActive(false);
		
		isAnimating = false;
	}
}
