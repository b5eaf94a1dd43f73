/*
 * Drives a six-slot unit panel that either assigns defenders to the selected fortress or gathers
 * attackers before an attack. Show fades and tweens the panel in and loads the slots. When
 * attacking, the slots are a fresh list of six nulls; when defending, they are taken from the
 * fortress's Units. Once the animation ends, a per-frame input loop starts: a tap on a filled slot
 * returns that unit to ruler 0, and a drag past the threshold swaps two slots. Hide compacts the
 * slots, saves the world and plays the reverse animation. The isAnimating flag makes Show and Hide
 * ignore calls while either animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("World/ArrangeUnitDefenseController")]
public class ArrangeUnitController : WorldManager {
	/// <summary>
	/// Raised by ReturnUnit after a tapped slot is emptied.
	/// </summary>
	public static event System.Action UnitReturned;
	
	/// <summary>
	/// Filled slots use spriteCircle and empty slots use spriteCircleGlow (see UpdatePreview).
	/// </summary>
	private const string spriteCircle = "unit select.psd";
	private const string spriteCircleGlow = "unit select glow.psd";
	
	public Camera guiCamera;
	public UIPanel panel;
	public UISprite background;
	public AzureTweener tweener;
	public GameObject attackButton;
	/// <summary>
	/// Every UIButton on attackButton, gathered in Start so their colours can be refreshed after
	/// the collider is toggled.
	/// </summary>
	private UIButton[] attacks;
	
	/// <summary>
	/// Parallel per-slot arrays indexed like units; SwapUnit swaps entries in all three so an index
	/// keeps naming one slot's widgets.
	/// </summary>
	public UISprite[] circles;
	public UILabel[] levels;
	public UISprite[] sprites;
	
	public UILabel capacityLabel;
	public bool isCapacityBlinking;
	
	public AzureTweener[] arrows;
	/// <summary>
	/// Time position fed to every arrow tween; it ping-pongs between 0 and the first arrow's
	/// Duration.
	/// </summary>
	private float tArrow;
	private bool isGrowing;
	private bool isArrowAnimating;
	
	private GameObject root;
	
	private int characterLayer;
	private int guiLayer;
	private Vector3 startingPosition;
	private Transform draggedSprite;
	private Vector3 startingMousePos;
	public GameObject newSprite;
	private bool isNew;
	private Character pickedCharacter;
	private bool isDefending;
	private List<Character> units;
	
	/// <summary>
	/// Only the first instance to Awake is kept, and OnDestroy clears it only if it is still that
	/// instance.
	/// </summary>
	private static ArrangeUnitController instance;
	public static ArrangeUnitController Instance {
		get {
			return instance;
		}
	}
	
	protected override void Awake() {
		base.Awake();
		if (instance == null) {
			instance = this;
		}
		
		characterLayer = LayerMask.NameToLayer("Character");
		guiLayer = LayerMask.NameToLayer("GUI");
		// Squared distance, because HandleInput compares it with sqrMagnitude. For example, a
		// width of 960 gives 40 pixels, so the threshold is 1600.
		dragThreshold = Mathf.Pow(Screen.width / 24f, 2);
	}
	
	private float dragThreshold;
	protected override void Start() {
		root = panel.gameObject;
		AssignUnitButton.ButtonPressed += HandleAssignButton;
		ArrangeAttackButton.ButtonPressed += HandleAttackButton;
		attacks = attackButton.GetComponents<UIButton>();
	}
	
	private void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
		AssignUnitButton.ButtonPressed -= HandleAssignButton;
		ArrangeAttackButton.ButtonPressed -= HandleAttackButton;
	}
	
	public static void ShowArrange(bool isAttacking) {
		instance.Show(isAttacking);
	}
	
	private void HandleAssignButton(AssignUnitButton.ACTION action) {
		switch (action) {
			case AssignUnitButton.ACTION.SHOW_DEFENDER:
				Show(false);
				break;
			case AssignUnitButton.ACTION.ASSIGN_ATTACKER:
				// The attacker panel opens only when world.CanInstantWin() returns false.
				if (!world.CanInstantWin()) {
					Show(true);
				}
				break;
			case AssignUnitButton.ACTION.CLOSE:
				Hide(true);
				break;
		}
	}
	
	private void HandleAttackButton() {
		StartCoroutine(BeginAttack());
	}
	
	/// <summary>
	/// Runs until Hide clears isArrowAnimating. With Duration 0.5, tArrow rises to 0.5, is clamped,
	/// then falls to 0 and clamps again, over and over.
	/// </summary>
	private IEnumerator AnimateArrow() {
		isArrowAnimating = true;
		tArrow = 0;
		float duration = arrows[0].Duration;
		isGrowing = true;
		while (isArrowAnimating) {
			tArrow += isGrowing? Time.deltaTime: -Time.deltaTime;
			if (isGrowing? tArrow > duration: tArrow < 0f) {
				tArrow = isGrowing? duration: 0;
				isGrowing = !isGrowing;
			}
			
			for (int a = 0; a < arrows.Length; a++) {
				arrows[a].Interpolate(tArrow);
			}
			
			yield return null;
		}
	}
	
	private bool isAnimating;
	private void Show(bool isAttacking) {
		if (!isAnimating) {
			world.EnableInput = false;
			StartCoroutine(StartShowing(isAttacking));
			// Stops a second arrow loop from starting while one is still running.
			if (!isArrowAnimating) {
				StartCoroutine(AnimateArrow());
			}
			AzureSoundManager2D.PlaySFX("SFX_SlideScreen");
		}
	}
	
	public static event System.Action FinishShowing;
	private IEnumerator StartShowing(bool isAttacking) {
		isAnimating = true;
		isDefending = !isAttacking;
		root.SetActive(true);
		for (int a = 0; a < attacks.Length; a++) {
			attacks[a].UpdateColor(true);
		}
		
		attackButton.SetActive(isAttacking);
		if (isAttacking) {
			// Six null entries make indices 0-5 valid for AddUnit, CanAddUnit and ClearUnits.
			units = new List<Character>(6);
			for (int a = 0; a < 6; a++) {
				units.Add(null);
			}
		}
		else {
			units = world.SelectedFortress.Units;
		}
		
		// Run once here so the slots are filled while the panel slides in, and again after
		// panel.Refresh once the slide ends.
		UpdatePreview();
		
		tweener.Reset();
		tweener.Tween();
		
		// Fades alpha from 0 to 1 over 0.2 seconds, then waits for the slide tween to finish.
		float t = 0;
		float dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = t/dur;
			yield return null;
		}
		
		while (tweener.IsTweening) {
			yield return null;
		}
		
		isAnimating = false;
		
		// Dragging is only switched on after the animation has finished.
		EnableDrag();
		
		panel.Refresh();
		UpdatePreview();
		
		if (FinishShowing != null) {
			FinishShowing();
		}
	}
	
	private bool shouldRefresh;
	private IEnumerator StartRegularRefresh() {
		float total = 0;
		while (shouldRefresh) {
			total += Time.deltaTime;
			if (!dragIsDragging) {
				panel.Refresh();
			}
			yield return new WaitForFixedUpdate();
			if (total > 1f) {
				shouldRefresh = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// OrganizeUnits runs before SaveWorld, so the saved order is the compacted one.
	/// </summary>
	public void Hide(bool shouldClearUnit) {
		if (!isAnimating) {
			shouldRefresh = false;
			isArrowAnimating = false;
			OrganizeUnits();
			world.SaveWorld();
			world.RehighlightFortress();
			StartCoroutine(StartHiding(shouldClearUnit));
			AzureSoundManager2D.PlaySFX("SFX_SlideScreenClose");
		}
	}
	
	/// <summary>
	/// Reverses StartShowing. Once fully hidden, it waits one more frame before clearing
	/// isAnimating and giving input back to the world.
	/// </summary>
	private IEnumerator StartHiding(bool shouldClearUnit) {
		isAnimating = true;
		tweener.TweenBack();
		float t = 0;
		float dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = 1f - t/dur;
			yield return null;
		}
		
		while (tweener.IsTweening) {
			yield return null;
		}
		
		root.SetActive(false);
		// Unused attackers go back to the ruler. BeginAttack passes false here, so the chosen
		// units stay in the list the request holds.
		if (!isDefending && shouldClearUnit) {
			ClearUnits(true);
		}
		
		yield return null;
		isAnimating = false;
		
		world.EnableInput = true;
		DisableDrag();
	}
	
	/// <summary>
	/// Empties all six slots. For a defender it unassigns each fortress slot; for an attacker it
	/// nulls the list entry.
	/// </summary>
	private void ClearUnits(bool returnUnit) {
		for (int a = 0; a < 6; a++) {
			if (returnUnit && units[a] != null) {
				world.GetRuler(0).AddUnit(units[a], true);
			}
			if (isDefending) {
				world.SelectedFortress.AssignUnit(null, a);
			}
			else {
				units[a] = null;
			}
		}
	}
	
	/// <summary>
	/// Same as one step of ClearUnits, except that it passes false to AddUnit and raises
	/// UnitReturned.
	/// </summary>
	private void ReturnUnit(int index) {
		if (units[index] != null) {
			world.GetRuler(0).AddUnit(units[index], false);
		}
		if (isDefending) {
			world.SelectedFortress.AssignUnit(null, index);
		}
		else {
			units[index] = null;
		}
		if (UnitReturned != null) {
			UnitReturned();
		}
	}
	
	/// <summary>
	/// Fills each empty slot among the first six with the first unit found two, four and so on
	/// slots further on. For example, [null,A,null,B,C,null] becomes [C,A,null,B,null,null].
	/// </summary>
	private void OrganizeUnits() {
		for (int a = 0; a < 6; a++) {
			if (units[a] != null) continue;
			
			for (int b = a+2; b < units.Count; b+= 2) {
				if (units[b] != null) {
					Character temp = units[a];
					units[a] = units[b];
					units[b] = temp;
					break;
				}
			}
		}
	}
	
	public bool CanAddUnit() {
		for (int a = 0; a < 6; a++) {
			if (units[a] == null) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Places a unit of the given ID in the first empty slot. It does nothing if every slot is full
	/// or the current ruler has no free unit of that ID. If the fortress refuses the unit while
	/// defending, the capacity label blinks and the unit goes back to the ruler.
	/// </summary>
	public void AddUnit(int unitID) {
		Ruler ruler = world.GetCurrentRuler();
		
		int index = -1;
		for (int a = 0; a < 6; a++) {
			if (units[a] == null) {
				index = a;
				break;
			}
		}
		
		if (index < 0) {
			return;
		}
		
		int unitCount = ruler.GetFreeUnitCount(unitID);
		
		if (unitCount < 1) {
			return;
		}
		
		Character character = ruler.PickUnit(unitID);
		
		bool success = true;
		if (isDefending) {
			success = world.SelectedFortress.TryAssignUnit(character, index);
		}
		
		if (success) {
			units[index] = character;
			UpdatePreview();
		}
		else {
			BlinkCapacity(capacityLabel);
			ruler.AddUnit(character, true);
		}
	}
	
	/// <summary>
	/// Loops over units.Count, so circles, levels and sprites need at least that many entries. A
	/// slot shows its unit's own Level, or, when the fortress Owner is above 0, the owning ruler's
	/// current level for that unit ID.
	/// </summary>
	public void UpdatePreview() {
		bool hasUnit = false;
		for (int a = 0; a < units.Count; a++) {
			bool hasChar = units[a] != null;
			circles[a].spriteName = hasChar? spriteCircle: spriteCircleGlow;
			levels[a].gameObject.SetActive(hasChar);
			if (hasChar) {
				sprites[a].gameObject.SetActive(true);
				sprites[a].spriteName = units[a].PortraitName;
				hasUnit = true;
				
				int pLevel = units[a].Level;
				if (world.SelectedFortress.Owner > 0) {
					pLevel = world.GetRulerOfSelectedFortress().GetCurrentUnitLevel(units[a].ID);
				}
				levels[a].text = "LEVEL " + pLevel;
			}
			else {
				sprites[a].gameObject.SetActive(false);
			}
		}
		
		UpdateCapacity();
		// The attack button accepts clicks only while at least one slot is filled.
		attackButton.collider.enabled = hasUnit;
		for (int a = 0; a < attacks.Length; a++) {
			attacks[a].UpdateColor(true);
		}
	}
	
	private void UpdateCapacity() {
		Fortress fort = world.SelectedFortress;
		// Shown as current over maximum, for example "3/5".
		capacityLabel.text = fort.CurrentCapacity + "/" + fort.Capacity;
		capacityLabel.color = Color.white;
	}
	
	private void BlinkCapacity(UILabel label) {
		// Only one blink runs at a time, but the fail sound plays on every call.
		if (!isCapacityBlinking) {
			StartCoroutine(StartBlinkingLabel(label));
		}
		AzureSoundManager2D.PlaySFX("SFX_NextFail");
	}
	
	private IEnumerator StartBlinkingLabel(UILabel label) {
		isCapacityBlinking = true;
		// With 5 blinks over 1 second, waitTime is 0.1 seconds and the loop runs 10 steps,
		// alternating white and red.
		int blinkCount = 5;
		float duration = 1;
		float waitTime = duration/2/blinkCount;
		blinkCount *= 2;
		for (int a = 0; a < blinkCount; a++) {
			label.color = a%2 == 0? Color.white: Color.red;
			yield return new WaitForSeconds(waitTime);
		}
		label.color = Color.white;
		isCapacityBlinking = false;
	}
	
	/// <summary>
	/// Builds the request from the current slots and hides the panel without clearing them. Once
	/// hiding finishes, it hands the request to the world.
	/// </summary>
	private IEnumerator BeginAttack() {
		Ruler ruler = world.GetCurrentRuler();
		AttackRequest req = new AttackRequest();
		req.attackerFort = world.SelectedFortress;
		// The request gets the units list itself, so it includes any null slots.
		req.attackingUnits = units;
		req.target = world.TargetFortress;
		req.isPlayerAttacking = true;
		req.attackingRuler = ruler;
		req.isPlayerInvolved = true;
			
		Hide(false);
		while (isAnimating) {
			yield return null;
		}
		world.ProcessPlayerAttackRequest(req);
	}
	
	
	private bool enableDragging;
	/// <summary>
	/// The guard stops a second ReadInput loop from starting. DisableDrag ends the loop on its next
	/// frame.
	/// </summary>
	private void EnableDrag() {
		if (!enableDragging) {
			enableDragging = true;
			StartCoroutine(ReadInput());
		}
	}
	
	private void DisableDrag() {
		enableDragging = false;
	}
	
	private Transform dragHitTransform;
	private Vector3 dragInitTapPos;
	private Vector3 dragHitInitPos;
	private int dragHitUnitIndex;
	private bool dragIsPicked;
	private bool dragIsDragging;
	private int defaultDepth;
	private int dragDepth;
	private IEnumerator ReadInput() {
		while (enableDragging) {
			//Click on a unit
			HandleInput();
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Each frame handles one of three phases: tap, drag or release. The drag fields carry state
	/// from the tap through to the release.
	/// </summary>
	private void HandleInput() {
		if (InputHelper.IsTapping) {
			RaycastHit hit;
			int mask = 1 << characterLayer | 1 << guiLayer;
			if (Physics.Raycast(guiCamera.ScreenPointToRay(InputHelper.TapPosition), out hit, 100, mask)) {
				// Hits on the GUI layer are ignored. On a slot collider, child 0 is the portrait,
				// and an inactive portrait means the slot is empty.
				if (hit.collider.gameObject.layer != guiLayer) {
					dragHitTransform = hit.collider.gameObject.transform.GetChild(0);
					if (!dragHitTransform.gameObject.activeSelf) {
						return;
					}
					dragInitTapPos = InputHelper.TapPosition;
					dragHitInitPos = dragHitTransform.position;
					dragHitUnitIndex = GetUnitIndex(hit.collider.gameObject.GetComponent<UISprite>());
					dragIsPicked = false;
					dragIsDragging = true;
					
					// Raises the portrait panel's depth by one so it draws above the other slots
					// while dragged; the depth is restored on release.
					UIPanel dragHitPanel = dragHitTransform.gameObject.GetComponent<UIPanel>();
					defaultDepth = dragHitPanel.depth;
					dragDepth = defaultDepth+1;
					dragHitPanel.depth = dragDepth;
				}
			}
		}
		else if (InputHelper.IsDragging) {
			if (dragIsDragging) {
				if (dragIsPicked) {
					Vector3 tapPos = InputHelper.TapPosition;
					tapPos = guiCamera.ScreenToWorldPoint(tapPos);
					dragHitTransform.position = tapPos;
				}
				else {
					// Until the finger moves past the threshold, the press still counts as a tap.
					float mag = (InputHelper.TapPosition - dragInitTapPos).sqrMagnitude;
					if (mag > dragThreshold) {
						dragIsPicked = true;
					}
				}
			}
		}
		else if (InputHelper.IsReleasing) {
			if (dragIsDragging) {
				if (dragIsPicked) {
					RaycastHit hit;
					int mask = 1 << characterLayer;
					// Released after a drag: the portrait snaps back in every case. If it was
					// dropped on another slot, the units are swapped.
					if (Physics.Raycast(guiCamera.ScreenPointToRay(InputHelper.TapPosition), out hit, 100, mask)) {
						Transform hitTransform = hit.collider.gameObject.transform;
						Transform panelTransform = hitTransform;
						if (panelTransform == dragHitTransform.parent) {
							dragHitTransform.position = dragHitInitPos;
						}
						else {
							int toIndex = GetUnitIndex(panelTransform.gameObject.GetComponent<UISprite>());
							dragHitTransform.position = dragHitInitPos;
							SwapUnit(dragHitUnitIndex, toIndex);
						}
					}
					else {
						dragHitTransform.position = dragHitInitPos;
					}
				}
				else {
					// Released before passing the threshold, so the tap removes the unit from its
					// slot.
					ReturnUnit(dragHitUnitIndex);
					UpdatePreview();
					AzureSoundManager2D.PlaySFX("SFX_Unassign");
				}
			}
			
			if (dragIsDragging) {
				dragHitTransform.gameObject.GetComponent<UIPanel>().depth = defaultDepth;
			}
			dragIsPicked = false;
			dragIsDragging = false;
		}
	}
	
	/// <summary>
	/// Swaps the two slots' data and widget references, then swaps the world positions of the
	/// sprites' grandparents. Each index then names the object now standing at that index's place
	/// on screen.
	/// </summary>
	private void SwapUnit(int index1, int index2) {
		Character tempUnit = units[index1];
		units[index1] = units[index2];
		units[index2] = tempUnit;
		
		UISprite tempSprite = sprites[index1];
		sprites[index1] = sprites[index2];
		sprites[index2] = tempSprite;
		
		Vector3 pos = sprites[index1].transform.parent.parent.position;
		sprites[index1].transform.parent.parent.position = sprites[index2].transform.parent.parent.position;
		sprites[index2].transform.parent.parent.position = pos;
		
		UISprite tempCircle = circles[index1];
		circles[index1] = circles[index2];
		circles[index2] = tempCircle;
		
		UILabel tempLevel = levels[index1];
		levels[index1] = levels[index2];
		levels[index2] = tempLevel;
		
		AzureSoundManager2D.PlaySFX("SFX_Assign");
	}
	
	private int GetUnitIndex(UISprite circle) {
		for (int a = 0; a < circles.Length; a++) {
			if (circles[a] == circle) {
				return a;
			}
		}
		return -1;
	}
}
