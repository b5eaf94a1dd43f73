/*
 * This scripted walkthrough leads the player from the main menu to equipping a weapon on a hero.
 * StartTrigger runs one long sequence: an NPC greeting, a slide of the main menu rotators, then a
 * chain of steps. In each step only one button's colliders stay enabled and a pointer marks that
 * button. Each step subscribes a handler to a static button event and waits in WaitButton; when
 * the expected action arrives, the handler unsubscribes itself and clears the shared isWaiting
 * flag, which lets the sequence advance. The walkthrough ends by fading out the selection panel
 * and raising the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModuleEquipHero : TutorialModule {

	public AzureTweener npc, dialog;
	public Collider background;
	public UIPanel blocker;

	public Collider[] heroesButton;

	public AzureTweener dialog2;
	public UIPanel selectPanel;

	public UIWidget pointer1;
	public Collider[] heroButton;

	public UIWidget pointer2, topDialog;
	public Collider[] statusButton;

	public UIWidget pointerEq;
	public Collider[] equipButton;

	public UIWidget pointerWep;
	public Collider[] equipWeaponButton;

	public UIWidget pointerBack;
	public Collider[] backButton;

	private MainMenuRotator[] rotators;
	/// <summary>
	/// isWaiting is shared by every WaitButton call and every handler. Only one wait is pending at
	/// a time, and whichever handler matches ends it.
	/// </summary>
	private bool isWaiting;

	protected override IEnumerator StartTrigger() {
		rotators = FindObjectsOfType<MainMenuRotator>();

		panel.gameObject.SetActive(true);
		// The panel fade and both tweens start together; the sequence waits on the two tweens and
		// then on a tap.
		Coroutine fadePanel = FadePanel(false, 0.3f);
		Coroutine tweenNPC = Tween(npc, true);
		Coroutine tweenDialog = Tween(dialog, true);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return WaitTap();
		
		fadePanel = FadePanel(true, 0.3f);
		tweenNPC = Tween(npc, false);
		tweenDialog = Tween(dialog, false);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return fadePanel;
		background.enabled = false;
		
		MainMenuButton.Pressed += HandlePressed;
		blocker.gameObject.SetActive(true);
		// The blocker covers the menu while colliders are off and the rotators slide; afterwards
		// only heroesButton is re-enabled.
		EnableColliders(false);
		Coroutine fadeBlocker = FadePanel(blocker, false, 0.2f);
		yield return StartCoroutine(Slide());
		yield return fadeBlocker;
		DisableCollidersExcept(heroesButton);
		yield return StartCoroutine(WaitButton());
		yield return FadePanel(blocker, true, 0.2f);
		blocker.gameObject.SetActive(false);

		fadePanel = FadePanel(false, 0.2f);
		yield return Tween(dialog2, true);
		yield return fadePanel;
		yield return WaitTap();
		yield return Tween(dialog2, false);
		yield return FadePanel(true, 0.2f);
		selectPanel.gameObject.SetActive(true);
		yield return FadePanel(selectPanel, false, 0.2f);
		
		SelectHeroButton.ButtonPressed += HandleHeroPressed;
		DisableCollidersExcept(heroButton);
		yield return StartCoroutine(WaitButton());
		// After each accepted press all colliders are disabled while the pointers swap, so no
		// further press can land mid-transition.
		EnableColliders(false);

		yield return Fade(pointer1, true, 0.1f);
		pointer1.transform.parent.gameObject.SetActive(false);
		pointer2.transform.parent.gameObject.SetActive(true);
		yield return Fade(pointer2, false, 0.1f);

		SelectHeroDetailButton.ButtonPressed += HandleStatusPressed;
		DisableCollidersExcept(statusButton);
		yield return StartCoroutine(WaitButton());
		EnableColliders(false);

		// The top dialog fade is not awaited and runs alongside the pointer fade.
		Fade(topDialog, true, 0.1f);
		yield return Fade(pointer2, true, 0.1f);
		pointer2.transform.parent.gameObject.SetActive(false);
		pointerEq.transform.parent.gameObject.SetActive(true);
		yield return Fade(pointerEq, false, 0.1f);

		SelectHeroDetailButton.ButtonPressed += HandleEquipPressed;
		DisableCollidersExcept(equipButton);
		yield return StartCoroutine(WaitButton());
		EnableColliders(false);

		yield return Fade(pointerEq, true, 0.1f);
		pointerEq.transform.parent.gameObject.SetActive(false);
		pointerWep.transform.parent.gameObject.SetActive(true);
		yield return Fade(pointerWep, false, 0.1f);

		SelectHeroDetailButton.ButtonPressed += HandleWeaponPressed;
		DisableCollidersExcept(equipWeaponButton);
		yield return StartCoroutine(WaitButton());
		EnableColliders(false);

		yield return Fade(pointerWep, true, 0.1f);
		pointerWep.transform.parent.gameObject.SetActive(false);
		pointerBack.transform.parent.gameObject.SetActive(true);
		yield return Fade(pointerBack, false, 0.1f);

		// The back step uses the WaitButton overload that reapplies DisableCollidersExcept every
		// frame, keeping only backButton clickable for the whole wait.
		MainMenuButton.Pressed += HandleBackPressed;
		yield return StartCoroutine(WaitButton(backButton));
		EnableColliders(false);

		yield return Fade(pointerBack, true, 0.1f);
		pointerBack.transform.parent.gameObject.SetActive(false);

		yield return FadePanel(selectPanel, true, 0.2f);
		selectPanel.gameObject.SetActive(false);
		panel.gameObject.SetActive(false);

		ThrowFinishedEvent();
	}
	
	/// <summary>
	/// Each handler below matches one action, unsubscribes itself so later presses are ignored, and
	/// releases the current WaitButton.
	/// </summary>
	private void HandlePressed (MainMenuButton.ACTION act) {
		if (act == MainMenuButton.ACTION.SHOW_SELECT_HERO) {
			MainMenuButton.Pressed -= HandlePressed;
			isWaiting = false;
		}
	}

	private void HandleHeroPressed (SelectHeroButton.ACTION act, int a, UI2DSprite b) {
		if (act == SelectHeroButton.ACTION.SELECT) {
			SelectHeroButton.ButtonPressed -= HandleHeroPressed;
			isWaiting = false;
		}
	}

	private void HandleStatusPressed (SelectHeroDetailButton.ACTION act) {
		if (act == SelectHeroDetailButton.ACTION.SHOW) {
			SelectHeroDetailButton.ButtonPressed -= HandleStatusPressed;
			isWaiting = false;
		}
	}

	private void HandleEquipPressed (SelectHeroDetailButton.ACTION act) {
		if (act == SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP) {
			SelectHeroDetailButton.ButtonPressed -= HandleEquipPressed;
			isWaiting = false;
		}
	}

	private void HandleWeaponPressed (SelectHeroDetailButton.ACTION act) {
		if (act == SelectHeroDetailButton.ACTION.EQUIP) {
			SelectHeroDetailButton.ButtonPressed -= HandleWeaponPressed;
			isWaiting = false;
		}
	}

	private void HandleBackPressed (MainMenuButton.ACTION act) {
		if (act == MainMenuButton.ACTION.HIDE_SELECT_HERO) {
			MainMenuButton.Pressed -= HandleBackPressed;
			isWaiting = false;
		}
	}

	/// <summary>
	/// Yields one frame at a time until a handler clears isWaiting; there is no timeout.
	/// </summary>
	private IEnumerator WaitButton() {
		isWaiting = true; 

		while (isWaiting) {
			yield return null;
		}
	}

	private IEnumerator WaitButton(Collider[] buttons) {
		isWaiting = true; 
		
		while (isWaiting) {
			DisableCollidersExcept(buttons);
			yield return null;
		}
	}
	
	/// <summary>
	/// Drives every MainMenuRotator's t from 0 to -7.4 over 0.3 s, clamping the last step so the
	/// final value is exact.
	/// </summary>
	private IEnumerator Slide() {
		float t = 0f;
		float dur = 0.3f;
		
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			
			for (int i = 0; i < rotators.Length; ++i) {
				// For example, 0.15 s into the slide each rotator gets 0.15 / 0.3 * -7.4 = -3.7
				// and is then adjusted.
				rotators[i].t = t / dur * -7.4f;
				rotators[i].AdjustT(Vector3.zero);
			}

			yield return null;
		}
	}
}
