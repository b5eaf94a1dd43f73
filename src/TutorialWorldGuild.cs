/*
 * Steers the player through the guild. A pointer waits for a guild button press, a hire panel
 * waits for a unit purchase, a back panel waits for another guild button press, and an item panel
 * waits for a tap. Each wait spins WaitButton on isWaiting until the matching handler clears it.
 * Handlers unsubscribe themselves, so they are added again before each step.
 */
using System.Collections;
using UnityEngine;

public class TutorialWorldGuild : TutorialModule {
	
	public UIPanel blocker;
	public UIPanel pointGuild;
	public UIPanel guildPanel;
	public UIPanel pointerUnit;
	public UIPanel hireKnight;
	public UIPanel backPanel;
	public UIPanel itemPanel;
	
	private bool isWaiting = false;
	
	protected override IEnumerator StartTrigger ()
	{	
		pointGuild.gameObject.SetActive(true);
		blocker.gameObject.SetActive(true);
		
		EnableColliders(true);
		
		yield return FadePanel(pointGuild, false, 0.2f);
		// Subscribed after the fade, so presses made during the fade-in don't advance the step.
		GuildButton.Pressed += HandlePressed;
		yield return StartCoroutine(WaitButton());
		
		
		blocker.gameObject.SetActive(true);
		

		yield return FadePanel(pointGuild, true, 0.2f);
		
		pointGuild.gameObject.SetActive(false);
		
		
		hireKnight.gameObject.SetActive(true);
		var fadePanel = FadePanel(hireKnight, false, 0.2f);
		
		yield return fadePanel;
		
		UnitMenuButton.Pressed += HandleBought;
		yield return StartCoroutine(WaitButton());
		
		fadePanel = FadePanel(hireKnight, true, 0.2f);
		yield return fadePanel;
		
		hireKnight.gameObject.SetActive(false);
		backPanel.gameObject.SetActive(true);
		
		fadePanel = FadePanel(backPanel, false, 0.2f);
		
		yield return fadePanel;

		GuildButton.Pressed += HandlePressed;
		
		yield return StartCoroutine(WaitButton());
		
		fadePanel = FadePanel(backPanel, true, 0.2f);
		
		yield return fadePanel;
		backPanel.gameObject.SetActive(false);
		itemPanel.gameObject.SetActive(true);
		fadePanel = FadePanel(itemPanel, false, 0.2f);
		
		yield return fadePanel;
		yield return WaitTap();
		
		fadePanel = FadePanel(itemPanel, true, 0.2f);
		yield return fadePanel;
		
		itemPanel.gameObject.SetActive(false);
		
		blocker.gameObject.SetActive(false);
		ThrowFinishedEvent();
	}
	
	/// <summary>
	/// Only a UNIT_BUY press ends the wait; other unit menu actions leave the handler subscribed.
	/// </summary>
	private void HandleBought (UnitMenuButton.ACTION act) {
		if(act == UnitMenuButton.ACTION.UNIT_BUY) {
			UnitMenuButton.Pressed -= HandleBought;
			isWaiting = false;
		}
	}
	
	/// <summary>
	/// SHOW, HIDE, SHOW_UNIT and HIDE_UNIT all end the wait; any other action is ignored and keeps
	/// the subscription.
	/// </summary>
	private void HandlePressed (GuildButton.ACTION act) {
		switch(act) {
		case GuildButton.ACTION.SHOW_UNIT:
		case GuildButton.ACTION.HIDE_UNIT:
		case GuildButton.ACTION.SHOW:
		case GuildButton.ACTION.HIDE:
			isWaiting = false;
			GuildButton.Pressed -= HandlePressed;
			break;
		}
	}
	
	private IEnumerator WaitButton ()
	{
		isWaiting = true;
		while (isWaiting) {
			yield return null;
		}
	}
}
