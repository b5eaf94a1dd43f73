/*
 * Opens the world tutorial with an NPC welcome dialog, then six panels on resources, EP, gold,
 * stone, population and the clock. Each panel is faded in, held until a tap and faded out before
 * the next. Colliders are switched off first, and the finished event is thrown after the last
 * panel.
 */
using System.Collections;
using UnityEngine;

public class TutorialWorldResources : TutorialModule {
	
	public AzureTweener npc;
	public AzureTweener welcome;
	public UIPanel resourcePanel;
	public UIPanel epPanel;
	public UIPanel goldPanel;
	public UIPanel stonePanel;
	public UIPanel populationPanel;
	public UIPanel clockPanel;

	protected override IEnumerator StartTrigger ()
	{
		EnableColliders (false);
		
		// The current ruler's EP is forced to 1 before anything is shown, whatever it was.
		WorldController.Instance.GetCurrentRuler().EP = 1;
		
		panel.gameObject.SetActive(true);
		
		// The fade and both tweens are started before any yield, so they run together and the
		// yields wait for all three.
		var fadePanel = FadePanel(false, 0.3f);
		var tweenNPC = Tween(npc, true);
		var tweenDialog = Tween(welcome, true);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return fadePanel;
		
		yield return WaitTap();

		fadePanel = FadePanel(true, 0.3f);
		tweenNPC = Tween(npc, false);
		tweenDialog = Tween(welcome, false);

		yield return tweenNPC;
		yield return tweenDialog;
		yield return fadePanel;
		

		panel.gameObject.SetActive(false);
		resourcePanel.gameObject.SetActive(true);
		
		// From here each fade is yielded as soon as it is made, so panels fade strictly one after
		// another.
		yield return FadePanel(resourcePanel, false, 0.3f);
		yield return WaitTap();
		yield return FadePanel(resourcePanel, true, 0.3f);
		resourcePanel.gameObject.SetActive(false);
		
		epPanel.gameObject.SetActive(true);
		
		yield return FadePanel(epPanel, false, 0.3f);
		yield return WaitTap();
		yield return FadePanel(epPanel, true, 0.3f);
		epPanel.gameObject.SetActive(false);
		
		goldPanel.gameObject.SetActive(true);
		
		yield return FadePanel(goldPanel, false, 0.3f);
		yield return WaitTap();
		yield return FadePanel(goldPanel, true, 0.3f);
		goldPanel.gameObject.SetActive(false);
		
		stonePanel.gameObject.SetActive(true);
		
		yield return FadePanel(stonePanel, false, 0.3f);
		yield return WaitTap();
		yield return FadePanel(stonePanel, true, 0.3f);
		stonePanel.gameObject.SetActive(false);
		
		populationPanel.gameObject.SetActive(true);
		
		yield return FadePanel(populationPanel, false, 0.3f);
		yield return WaitTap();
		yield return FadePanel(populationPanel, true, 0.3f);
		populationPanel.gameObject.SetActive(false);
		
		clockPanel.gameObject.SetActive(true);
		
		yield return FadePanel(clockPanel, false, 0.3f);
		yield return WaitTap();
		yield return FadePanel(clockPanel, true, 0.3f);
		clockPanel.gameObject.SetActive(false);
		
		ThrowFinishedEvent();
	}
}
