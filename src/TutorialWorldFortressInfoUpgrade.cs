/*
 * Guides the player through selecting their capital and upgrading it. A pointer marks the capital
 * until the world reports it selected. Three info panels follow, one tap each. The player is then
 * steered to the upgrade buttons while only the listed colliders are re-enabled. Waits use a
 * shared isWaiting flag: WaitButton spins on it, an event handler clears it, and each handler
 * unsubscribes itself once it fires. A handler must therefore be subscribed before WaitButton
 * starts its step.
 */
using System.Collections;
using UnityEngine;

public class TutorialWorldFortressInfoUpgrade : TutorialModule {
	
	public UIPanel blocker;
	public UIPanel pointer;
	public UIPanel productionPanel;
	public UIPanel damagePanel;
	public UIPanel weatherPanel;
	public UIPanel pointerUp;
	public UIPanel upgradePanel;
	public Transform upgradePos;
	public Collider[] showUpgradeButton;
	public UIPanel doUpgradePanel;
	public Collider[] upgradeButton;
	
	private WorldController world;
	private bool isWaiting = false;
	
	protected override void Start () {	
		base.Start();
		world = FindObjectOfType(typeof(WorldController)) as WorldController;
	}
	
	protected override IEnumerator StartTrigger ()
	{	
		EnableColliders(true);
		
		panel.gameObject.SetActive(true);
		
		var capital = world.GetCurrentRuler().Capital;
		var point = StartCoroutine(PointToFortress(capital));

		yield return FadePanel(false, 0.2f);
		yield return point;
		
		// Subscribed only after pointing, so the wait below ends when the world reports the
		// current ruler's capital as the changed fortress.
		world.FortressChanged += HandleFortressChanged;
		
		yield return StartCoroutine(WaitButton());

		point = FadePanel(pointer, true, 0.2f);
		yield return FadePanel(true, 0.2f);
		yield return point;
		
		panel.gameObject.SetActive(false);
		
		blocker.gameObject.SetActive(true);
		productionPanel.gameObject.SetActive(true);
		var fadePanel = FadePanel(productionPanel, false, 0.3f);
		
		yield return fadePanel;
		yield return WaitTap();
		
		fadePanel = FadePanel(productionPanel, true, 0.3f);
		
		yield return fadePanel;
		productionPanel.gameObject.SetActive(false);
		damagePanel.gameObject.SetActive(true);
		
		fadePanel = FadePanel(damagePanel, false, 0.3f);
		
		yield return fadePanel;
		yield return WaitTap();
		
		fadePanel = FadePanel(damagePanel, true, 0.3f);
		
		yield return fadePanel;
		damagePanel.gameObject.SetActive(false);
		weatherPanel.gameObject.SetActive(true);
		
		fadePanel = FadePanel(weatherPanel, false, 0.3f);
		
		yield return fadePanel;
		yield return WaitTap();
		
		fadePanel = FadePanel(weatherPanel, true, 0.3f);
		
		yield return fadePanel;
		
		weatherPanel.gameObject.SetActive(false);
		pointerUp.gameObject.SetActive(true);
		// The up pointer is reparented under upgradePos and placed 50 units above it.
		pointerUp.transform.parent = upgradePos;
		pointerUp.transform.localPosition = new Vector3(0, 50, 0);
		
		var fp = FadePanel(pointerUp, false, 0.2f);
		upgradePanel.gameObject.SetActive(true);
		fadePanel = FadePanel(upgradePanel, false, 0.2f);
		
		// All colliders go off except the blocker's, and input is then narrowed to
		// showUpgradeButton through DisableCollidersExcept.
		EnableColliders(false);
		blocker.collider.enabled = true;
		
		yield return fp;
		yield return fadePanel;
		
		UpgradeFortressButton.Pressed += HandlePressed;
		DisableCollidersExcept(showUpgradeButton);
		
		yield return StartCoroutine(WaitButton());
		
		EnableColliders(false);
		
		pointerUp.gameObject.SetActive(false);
		upgradePanel.gameObject.SetActive(false);
		
		doUpgradePanel.gameObject.SetActive(true);
		fadePanel = FadePanel(doUpgradePanel, false, 0.3f);
		
		yield return fadePanel;
		
		// HandlePressed removed itself after the last press, so it is subscribed again, and the
		// upgrade-animated handler joins it for the waits below.
		UpgradeFortressButton.Pressed += HandlePressed;
		world.FortressUpgradeAnimated += HandleFortressUpgradeAnimated;
		DisableCollidersExcept(upgradeButton);
		
		yield return StartCoroutine(WaitButton());
		
		EnableColliders(false);
		
		fadePanel = FadePanel(doUpgradePanel, true, 0.3f);
		// HandlePressed has already unsubscribed, so this second wait ends only when
		// FortressUpgradeAnimated reports false; the panel fade runs alongside it.
		yield return StartCoroutine(WaitButton());
		yield return fadePanel;
		doUpgradePanel.gameObject.SetActive(false);
		
		// Clears the world's selected fortress before the finished event.
		world.SelectedFortress = null;
		
		blocker.gameObject.SetActive(false);
		ThrowFinishedEvent();
	}
	
	private void HandleFortressUpgradeAnimated (bool animated)
	{
		if (!animated) { 
			isWaiting = false;
			world.FortressUpgradeAnimated -= HandleFortressUpgradeAnimated;
		}
	}	
	
	private void HandlePressed (UpgradeFortressButton.ACTION act)
	{
		isWaiting = false;
		UpgradeFortressButton.Pressed -= HandlePressed;
	}
	
	private void HandleFortressChanged (Fortress f)
	{
		// Other fortress changes are ignored and keep the subscription.
		if (f == world.GetCurrentRuler().Capital) {
			isWaiting = false;
			world.FortressChanged -= HandleFortressChanged;
		}
	}
	/// <summary>
	/// Sets the flag and yields each frame until a handler clears it; with no handler subscribed it
	/// never ends.
	/// </summary>
	private IEnumerator WaitButton ()
	{
		isWaiting = true;
		
		while (isWaiting) {
			yield return null;
		}
	}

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
