/*
 * In this opening tutorial sequence an NPC and two dialogs fade in and advance on taps. The panel
 * is then hidden, the shop background is shown and a chest-opening animation runs. The animation's
 * callback hides the background and raises the finished event, so the step finishes only when the
 * animation completes.
 */
using UnityEngine;
using System.Collections;

public class TutorialModuleGreetings : TutorialModule {

	public AzureTweener npc, dialog1, dialog2;

	private OpenBoxController openBox;
	private MainMenuController mainController;

	protected override void Start() {
		base.Start();

		openBox = FindObjectOfType<OpenBoxController>();
		mainController = FindObjectOfType<MainMenuController>();
	}

	protected override void OnDestroy() {
		base.OnDestroy();
	}

	protected override IEnumerator StartTrigger() {
		panel.gameObject.SetActive(true);	
		Coroutine fadePanel = FadePanel(false, 0.3f);
		Coroutine tweenNPC = Tween(npc, true);
		Coroutine tweenDialog1 = Tween(dialog1, true);
		
		yield return tweenNPC;
		yield return tweenDialog1;
		yield return WaitTap();
		
		yield return Tween(dialog1, false);
		yield return Tween(dialog2, true);
		yield return WaitTap();
		
		// The closing fade and both tweens run together; the panel is deactivated only after all
		// three complete.
		fadePanel = FadePanel(true, 0.3f);
		tweenNPC = Tween(npc, false);
		Coroutine tween2 = Tween(dialog2, false);

		yield return tweenNPC;
		yield return tween2;
		yield return fadePanel;

		panel.gameObject.SetActive(false);
		mainController.ShowBackground(MainMenuController.BACKGROUND.SHOP);
		openBox.Animate(ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.RARE], 23, FinishedOpeningCallback);
	}

	private void FinishedOpeningCallback() {
		mainController.HideBackground();
		ThrowFinishedEvent();
	}
}
