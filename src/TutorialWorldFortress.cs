/*
 * Walks the player through the world map. An NPC dialog fades in and waits for a tap. Then a
 * shared pointer panel moves from fortress to fortress, and each stop shows its own explanation
 * panel until tapped. A victory panel closes the sequence before the finished event is thrown.
 * StartTrigger drives the whole run as one coroutine, with ShowPointerAndPanel repeating the
 * point, show, tap and hide cycle. The world controller is found in Start and used by every step.
 */
using System.Collections;
using UnityEngine;

public class TutorialWorldFortress : TutorialModule {

	public AzureTweener npc;
	public AzureTweener explain;
	
	public UIPanel blueFlagPanel;
	public UIPanel pointer;
	public UIPanel otherFlagPanel;
	public UIPanel starFlagPanel;
	public UIPanel goldPanel;
	public UIPanel stonePanel;
	public UIPanel specialPanel;
	public UIPanel capitalPanel;
	public UIPanel victoryPanel;	

	private WorldController world;
	
	protected override void Start () {	
		base.Start();
		
		world = FindObjectOfType(typeof(WorldController)) as WorldController;
	}
	
	protected override IEnumerator StartTrigger ()
	{	
		panel.gameObject.SetActive(true);
		
		// FadePanel returns a Coroutine, since its result shares a variable with StartCoroutine
		// results below. So the fade and both tweens start together, and the three yields only
		// wait until each has ended.
		var fadePanel = FadePanel(false, 0.3f);
		var tweenNPC = Tween(npc, true);
		var tweenDialog = Tween(explain, true);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return fadePanel;
		
		yield return WaitTap();

		fadePanel = FadePanel(true, 0.3f);
		tweenNPC = Tween(npc, false);
		tweenDialog = Tween(explain, false);
		
		yield return tweenNPC;
		yield return tweenDialog;
		yield return fadePanel;
		
		panel.gameObject.SetActive(false);
		
		
		// Pointing starts in the background while the blue flag panel fades in, and both must end
		// before the tap is awaited.
		var point = StartCoroutine(PointToFortress(world.GetCurrentRuler().Capital));
		blueFlagPanel.gameObject.SetActive(true);
		
		fadePanel = FadePanel(blueFlagPanel, false, 0.2f);

		yield return point;
		yield return fadePanel;
		yield return WaitTap();
		
		fadePanel = FadePanel(blueFlagPanel, true, 0.2f);
		yield return fadePanel;
		
		point = FadePanel(pointer, true, 0.2f);
		yield return point;
		pointer.gameObject.SetActive(false);
		blueFlagPanel.gameObject.SetActive(false);
		
		// These indexes assume at least two rulers and a current ruler with at least four forts.
		yield return StartCoroutine(ShowPointerAndPanel(otherFlagPanel, world.GetRulers()[1].Capital));
		yield return StartCoroutine(ShowPointerAndPanel(starFlagPanel, world.GetCurrentRuler().Capital));
		yield return StartCoroutine(ShowPointerAndPanel(goldPanel, world.GetCurrentRuler().Forts[1]));
		yield return StartCoroutine(ShowPointerAndPanel(stonePanel, world.GetCurrentRuler().Forts[2]));
		yield return StartCoroutine(ShowPointerAndPanel(specialPanel, world.GetCurrentRuler().Forts[3]));
		yield return StartCoroutine(ShowPointerAndPanel(capitalPanel, world.GetCurrentRuler().Capital));
		
		victoryPanel.gameObject.SetActive(true);
		fadePanel = FadePanel(victoryPanel, false, 0.3f);
		yield return fadePanel;
		
		yield return WaitTap();
		
		fadePanel = FadePanel(victoryPanel, true, 0.3f);
		yield return fadePanel;
		victoryPanel.gameObject.SetActive(false);
		
		ThrowFinishedEvent();
	}
	
	private IEnumerator ShowPointerAndPanel (UIPanel pan, Fortress fort) {
		var point = StartCoroutine(PointToFortress(fort));
		pan.gameObject.SetActive(true);
		var fade = FadePanel(pan, false, 0.2f);
		
		yield return point;
		yield return fade;
		yield return WaitTap();
		
		fade = FadePanel(pan, true, 0.2f);
		point = FadePanel(pointer, true, 0.2f);
		
		yield return fade;
		yield return point;
		
		pointer.gameObject.SetActive(false);
		pan.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fades out the pointer if it is still showing elsewhere, then calls GoToFortress. It
	/// reparents the pointer under the fortress at a quarter scale, 50 units above it, before
	/// fading it in.
	/// </summary>
	private IEnumerator PointToFortress (Fortress fort) {
		if (pointer.gameObject.activeSelf) {
			yield return FadePanel(pointer, true, 0.1f);
		}
		
		pointer.gameObject.SetActive(true);
		world.GoToFortress(fort);
		
		pointer.transform.parent = fort.transform;
		pointer.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		pointer.transform.localPosition = new Vector3(0, 50, 0);
		
		var fade = FadePanel(pointer, false, 0.2f);
		yield return fade;
	}
}
