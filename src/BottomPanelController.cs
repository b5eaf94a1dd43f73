/*
 * Shows and hides the bottom info panel for the selected fortress in response to world events.
 * Selecting a fortress fills in its banner, name, income, damage reduction, castle sprite and
 * weather, and shows the panel on the player's turn; deselecting hides it. Show and Hide each stop
 * every running coroutine first, so only the latest tween sequence finishes. Showing is raised as
 * the show tween starts, and Hiding only after the hide tween completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("World/BottomPanelController")]
public class BottomPanelController : WorldManager {
	public static event System.Action Showing;
	public static event System.Action Hiding;
	
	public UIPanel panel;
	public AzureTweener tweener;
	
	public UISprite banner;
	public UILabel castleName;
	
	public UISprite goldFrame;
	public UILabel goldIncome;
	public UISprite stoneFrame;
	public UILabel stoneIncome;
	
	public UILabel reductionLabel;
	public UISprite castleSprite;
	
	public UISprite weatherSprite;
	
	public GameObject blocker;
	
	private bool isPlayerTurn;
	
	private Fortress lastSelected;
	
	private ClockController clock;
	
	/// <summary>
	/// Keyed by fortress Owner; an owner outside 0-4 throws on lookup.
	/// </summary>
	private static readonly Dictionary<int, string> bannerNames;
	static BottomPanelController() {
		Dictionary<int, string> temp = new Dictionary<int, string>();
		temp.Add(0, "GUI_GreyBanner");
		temp.Add(1, "GUI_BlueBanner");
		temp.Add(2, "GUI_RedBanner");
		temp.Add(3, "GUI_GreenBanner");
		temp.Add(4, "GUI_YellowBanner");
		bannerNames = temp;
	}
	protected override void Awake() {
		base.Awake();
		
		if (!clock)
			clock = FindObjectOfType(typeof(ClockController)) as ClockController;
	}
	
	protected override void Start() {
		WorldController.Instance.FortressChanged += SelectedFortressHandler;
		WorldController.Instance.TurnChanged += TurnChangedHandler;
		WorldController.Instance.NotifShown += HandleNotifShown;
		
		BottomPanelButton.ButtonPressed += ButtonPressedHandler;
		
		WorldVictoryController.VictoryShown += Hide;
		
		WorldController.Instance.EnteringBattle += HandleEnteringBattle;
		WorldController.Instance.StateChanged += HandleStateChanged;
	}
	
	private void OnDestroy() {
		WorldController.Instance.FortressChanged -= SelectedFortressHandler;
		WorldController.Instance.TurnChanged -= TurnChangedHandler;
		WorldController.Instance.NotifShown -= HandleNotifShown;
		
		BottomPanelButton.ButtonPressed -= ButtonPressedHandler;
		
		WorldVictoryController.VictoryShown -= Hide;
		
		WorldController.Instance.EnteringBattle -= HandleEnteringBattle;
		WorldController.Instance.StateChanged -= HandleStateChanged;
	}
	
	private void HandleStateChanged(WorldController.STATE state) {
		switch (state) {
			case WorldController.STATE.INVADE:
				Hide();
				break;
			case WorldController.STATE.NORMAL:
				// On return to NORMAL, the panel reappears only if a fortress was selected.
				if (lastSelected != null) {
					Show();
				}
				break;
		}
	}
	
	private void HandleEnteringBattle(bool enter) {
		// Ignored outside the player's turn.
		if (!WorldController.Instance.IsPlayerTurn) return;
		
		if (enter) {
			Hide();
		}
		else {
			Show();
		}
	}
	
	private void HandleNotifShown(bool shown) {
		if (!WorldController.Instance.IsPlayerTurn) return;
		
		if (shown) {
			Hide();
		}
		else if (isPlayerTurn) {
			Show();
		}
	}
	
	private void EnableButtons(bool enable) {
		// The blocker is active exactly while the buttons are disabled.
		blocker.SetActive(!enable);
	}
	
	public void Show() {
		// Stopping coroutines cancels a pending WaitHide, so Hiding is not raised after a Show.
		StopAllCoroutines();
		StartCoroutine(ShowAndEnable());
	}
	
	private IEnumerator ShowAndEnable() {
		EnableButtons(false);
		
		tweener.Tween();
		
		if (Showing != null) {
			Showing();
		}
		
		while (tweener.IsTweening) {
			yield return null;
		}
		
		EnableButtons(true);
		panel.Refresh();
	}
	
	public void Hide() {
		StopAllCoroutines();
		
		EnableButtons(false);
		
		tweener.TweenBack();
		StartCoroutine(WaitHide());
	}
	
	private IEnumerator WaitHide() {
		while (tweener.IsTweening) {
			yield return null;
		}
		
		if (Hiding != null) {
			Hiding();
		}
	}
	
	private void ButtonPressedHandler(BottomPanelButton.ACTION action) {
		switch (action) {
			case BottomPanelButton.ACTION.HIDE:
				world.SelectedFortress = null;
				Hide();
				break;
		}
	}
	
	private void SelectedFortressHandler(Fortress selected) {
		lastSelected = selected;
		
		if (selected != null) {
			int gold = selected.Income.gold;
			int stone = selected.Income.stone;
			
			// Income of zero or less shows "-" and dims its frame to 0.7 alpha.
			goldIncome.text = gold > 0? gold.ToString(): "-";
			stoneIncome.text = stone > 0? stone.ToString(): "-";
			goldFrame.alpha = gold > 0? 1: 0.7f;
			stoneFrame.alpha = stone > 0? 1: 0.7f;
			
			// Both tables are indexed first by fortress type and then by level.
			castleSprite.spriteName = ZenvonixConstants.FORTRESS_SPRITE_NAMES[selected.type][selected.Level];
			banner.spriteName = bannerNames[selected.Owner];
			castleName.text = HolyEmpireHelper.Capitalize(selected.CastleName);
			reductionLabel.text = ZenvonixConstants.FORTRESS_DAMAGE_REDUCTION[selected.type][selected.Level] + "%";

			weatherSprite.spriteName = "weather_" + selected.Region;
			// The region's weather icon is full colour when it matches the clock's current
			// weather, and grey otherwise.
			bool currentWeather = selected.Region == clock.CurrentWeather;
			weatherSprite.color = currentWeather? Color.white : new Color(0.3f, 0.3f, 0.3f, 1.0f);
			
			if (isPlayerTurn) Show();
		}
		else {
			Hide();
		}
	}
	
	private void TurnChangedHandler(bool isPlayerTurn) {
		this.isPlayerTurn = isPlayerTurn;
	}
}
