/*
 * Places and animates the action button panel over the selected fortress. WorldController events
 * feed its state: whose turn it is, the selection, the world state, the upgrade animation and the
 * attackable fortresses. When a new fortress is selected during the player's turn in NORMAL state,
 * ShowButtons waits for the camera to stop and moves the panel below the fortress on screen. It
 * then picks the buttons that apply and tweens the panel in, repeating if the selection changed
 * meanwhile. INVADE or ATTACK hides the panel, and a return to NORMAL shows it again.
 */
using UnityEngine;
using System.Collections;

public class WorldActionButtonController : MonoBehaviour {
	public UIPanel panel;
	public AzureTweener panelTweener;

	public UIGrid grid;
	public GameObject attackButton;
	public UILabel attackCostLabel;
	public GameObject attackButtonDisabler;
	public GameObject infoButton;
	public GameObject organizeButton;
	public GameObject upgradeButton;

	public Camera mainCam;
	public Camera guiCam;

	private bool isPlayerTurn;
	private bool shouldShow;
	private bool isShowing;
	private WorldController world;
	private Fortress selectedFort;
	private WorldController.STATE currState;

	/// <summary>
	/// Set only by AttackablesChanged; AdjustButton reads it for fortresses the player owns.
	/// </summary>
	private System.Collections.Generic.List<Fortress> attackables;

	/// <summary>
	/// Screen offset below the fortress; the panel's local y is clamped to no less than maxOffsetY.
	/// </summary>
	private Vector3 offset = new Vector3(0, -110, 0);
	private float maxOffsetY = -160;

	private void OnDestroy() {
		WorldController.Instance.TurnChanged -= HandleTurnChanged;
		WorldController.Instance.FortressChanged -= HandleFortressChanged;
		WorldController.Instance.FortressUpgradeAnimated -= HandleFortressUpgraded;
		WorldController.Instance.StateChanged -= HandleStateChanged;
		WorldController.Instance.AttackablesChanged -= HandleAttackablesChanged;
		AssignUnitButton.ButtonPressed -= HandleButtonPressed;
	}
	
	private void Start () {
		world = FindObjectOfType<WorldController>();
		WorldController.Instance.TurnChanged += HandleTurnChanged;
		WorldController.Instance.FortressChanged += HandleFortressChanged;
		WorldController.Instance.FortressUpgradeAnimated += HandleFortressUpgraded;
		WorldController.Instance.StateChanged += HandleStateChanged;
		WorldController.Instance.AttackablesChanged += HandleAttackablesChanged;
		AssignUnitButton.ButtonPressed += HandleButtonPressed;
	}

	void HandleAttackablesChanged (System.Collections.Generic.List<Fortress> obj)
	{
		attackables = obj;
	}

	/// <summary>
	/// Closing the unit assignment re-runs AdjustButton, which needs a selected fortress.
	/// </summary>
	void HandleButtonPressed (AssignUnitButton.ACTION action)
	{
		if (action == AssignUnitButton.ACTION.CLOSE) {
			AdjustButton();
		}
	}

	private void HandleStateChanged (WorldController.STATE state)
	{
		currState = state;
		switch (state) {
			case WorldController.STATE.INVADE:
			case WorldController.STATE.ATTACK:
			if (panel.gameObject.activeSelf)
				StartCoroutine(Hide());
			break;

			case WorldController.STATE.NORMAL:
			if (selectedFort != null) {
				panel.gameObject.SetActive(true);
				StartCoroutine(Show());
			}
			break;
		}
	}

	/// <summary>
	/// Hides the panel while an upgrade animates and brings it back afterwards, both only when
	/// shouldShow is set.
	/// </summary>
	private void HandleFortressUpgraded (bool animating)
	{
		if (animating) {
			if (shouldShow) StartCoroutine(Hide());
		}else{
			if (shouldShow)
				StartCoroutine(ShowButtons());
		}
	}

	private void HandleTurnChanged (bool player)
	{
		isPlayerTurn = player;
	}

	private void HandleFortressChanged (Fortress fort)
	{
		if (!isPlayerTurn) return;
		
		// The selection is stored even outside NORMAL state so a later NORMAL can show it, but
		// shouldShow changes only in NORMAL; a null fortress lets a new ShowButtons run turn the
		// panel off.
		if (selectedFort == fort) return;
		
		selectedFort = fort;
		if (currState != WorldController.STATE.NORMAL) return;
		
		shouldShow = fort != null;
		
		// isShowing allows only one ShowButtons run at a time; a run already going picks up the
		// new selectedFort itself.
		if (!isShowing) StartCoroutine(ShowButtons());
	}

	void RepositionGrid() {
		grid.transform.localPosition = Vector3.zero;
		grid.Reposition();

		// Starting at -1 centers the grid: with 3 active buttons and a cell width of 100,
		// activeCount ends at 2 and the grid moves left by 100.
		int activeCount = -1;
		foreach (Transform t in grid.transform) {
			if (t.gameObject.activeSelf) activeCount++;
		}
		grid.transform.localPosition = new Vector3(-grid.cellWidth*.5f*activeCount, 0, 0);
	}
	void AdjustButton() {
		if (selectedFort.IsOwnedByPlayer) {
			infoButton.gameObject.SetActive(false);
			organizeButton.gameObject.SetActive(true);
			upgradeButton.gameObject.SetActive(!selectedFort.IsLevelMaxed());

			// if attackable, show attack button
			System.Collections.Generic.List<Fortress> enemyNeighbors = selectedFort.GetEnemyNeighbors();
			// Stays true when no enemy neighbor is in attackables, so the attack button appears
			// only if at least one enemy neighbor is.
			bool enablePanel = true;
			for (int i=0; i<enemyNeighbors.Count; i++) {
				if (attackables.Contains(enemyNeighbors[i])) {
					enablePanel = false;
					break;
				}
			}

			attackButton.gameObject.SetActive(!enablePanel);
			bool apEnough = world.GetCurrentRuler().IsApEnoughToInvade;
			attackCostLabel.color = apEnough ? Color.white : Color.red;
		}else{
			infoButton.gameObject.SetActive(false);
			organizeButton.gameObject.SetActive(false);
			upgradeButton.gameObject.SetActive(false);
			attackButton.gameObject.SetActive(false);
		}
	}

	private IEnumerator Hide() {
		// Activated first so the closing tween can be seen even if the panel was off.
		panel.gameObject.SetActive(true);
		panelTweener.TweenBack();
		while (panelTweener.IsTweening) {
			yield return null;
		}
		panel.gameObject.SetActive(false);
	}
	private IEnumerator Show() {
		System.Collections.Generic.List<Fortress> fort = new System.Collections.Generic.List<Fortress>();
		fort.Add(selectedFort);
		panelTweener.Reset();
		panelTweener.Tween();

		while (panelTweener.IsTweening) {
			yield return null;
		}
	}

	private IEnumerator ShowButtons() {
		isShowing = true;
		yield return null;
		while (shouldShow) {
			if (world.IsCameraMoving) yield return null;
			else {
				if (selectedFort == null) {
					break;
				}
				
				panel.gameObject.SetActive(true);
				// Converts the fortress's world position to screen space with the main camera,
				// then into the GUI camera's space; a local y of -80 plus -110 gives -190, which
				// is clamped to -160.
				Vector3 sp = mainCam.WorldToScreenPoint(selectedFort.transform.position);
				panel.transform.position = guiCam.ScreenToWorldPoint(sp);
				sp = panel.transform.localPosition+offset;
				if (sp.y < maxOffsetY) sp.y = maxOffsetY;
				panel.transform.localPosition = sp;
				AdjustButton();
				RepositionGrid();

				Fortress shownFort = selectedFort;
				yield return StartCoroutine(Show());
				// If the selection changed while the panel tweened in, the loop positions the
				// panel again for the new fortress.
				if (selectedFort == shownFort) break;
			}
		}
		// When the run ends with shouldShow false, the panel is turned off.
		if (!shouldShow) {
			panel.gameObject.SetActive(false);
		}
		isShowing = false;
	}
}
