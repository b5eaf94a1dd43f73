/*
 * Runs the unit-arrange panel and its confirm window from input states and button actions. VIEW
 * slides the panel in, SHOW_OR_END opens the confirm window and sets CONFIRM, and START_ORGANIZE
 * moves to ORGANIZE, where the help appears. SHOW_OR_END then ends organizing, and NONE slides the
 * panel out. isAnimating blocks button actions during any of these animations. tweenRoots must
 * hold at least four positions: 0 and 1 for the normal slide, 1 and 2 during organizing, and 3 and
 * 2 for leaving after organizing.
 */
using UnityEngine;
using System.Collections;

public class OrganizeController : MonoBehaviour {
	public AzurePositionTweener tweener;
	public UIPanel panel;
	public UISprite help;
	public AzureTweener helpTweener;

	public Transform[] tweenRoots;
	private bool isAnimating;

	private InGameInputController.STATE state;
	
	public UILabel buttonLabel;

	public GameObject confirmWindow;
	public UISprite confirmBackground;
	public AzureTweener confirmTweener;

	private InGameInputController inputController;

	// Use this for initialization
	void Start () {
		inputController = FindObjectOfType<InGameInputController>();
		panel.gameObject.SetActive(true);
		tweener.Reset();
		panel.gameObject.SetActive(false);

		InGameInputController.Instance.StateChanged += StateHandler;
		OrganizeButton.ButtonClicked += HandleButtonClicked;
	}

	void OnDestroy() {
		InGameInputController.Instance.StateChanged -= StateHandler;
		OrganizeButton.ButtonClicked -= HandleButtonClicked;
	}

	private void StateHandler(InGameInputController.STATE state) {
		// The state is stored before the switch, so the button handler acts on the latest state. A
		// CONFIRM change, or any other state not listed, is only recorded here.
		this.state = state;
		switch (state) {
		case InGameInputController.STATE.VIEW:
			buttonLabel.text = "ARRANGE\nUNITS";
			Show();
			break;
		case InGameInputController.STATE.ORGANIZE:
			buttonLabel.text = "DONE";
			if (!help.gameObject.activeSelf) {
				StartCoroutine(ShowHelp());
			}
			break;
		case InGameInputController.STATE.NONE:
			Hide();
			if (help.gameObject.activeSelf) {
				StartCoroutine(HideHelp());
			}
			break;
		}
	}

	private void Show() {
		if (!isAnimating) {
			StartCoroutine(StartShowing());
		}
	}

	private IEnumerator StartShowing() {
		isAnimating = true;
		panel.gameObject.SetActive(true);
		tweener.Tween();
		// Waits the full duration first and then also until the tweener reports it has stopped.
		yield return new WaitForSeconds(tweener.Duration);
		while (tweener.IsTweening) {
			yield return null;
		}
		isAnimating = false;
	}

	private void Hide() {
		if (panel.gameObject.activeSelf) {
			StartCoroutine(StartHiding());
		}
	}

	private IEnumerator StartHiding() {
		// ShowHelp sets the start to root 1, so this match means organizing happened, and the
		// reverse tween uses roots 3 and 2 instead of 0 and 1.
		bool hasOrganized = tweener.startPosition == tweenRoots[1];
		tweener.startPosition = hasOrganized ? tweenRoots[3] : tweenRoots[0];
		tweener.targetPosition = hasOrganized ? tweenRoots[2] : tweenRoots[1];
		isAnimating = true;
		tweener.TweenBack();
		yield return new WaitForSeconds(tweener.Duration);
		while (tweener.IsTweening) {
			yield return null;
		}
		panel.gameObject.SetActive(false);
		isAnimating = false;
		// Restores the default roots so the next StartShowing slides between 0 and 1 again.
		tweener.startPosition = tweenRoots[0];
		tweener.targetPosition = tweenRoots[1];
	}

	private IEnumerator ShowHelp() {
		tweener.startPosition = tweenRoots[1];
		tweener.targetPosition = tweenRoots[2];
		tweener.Reset();
		tweener.Tween();
		help.gameObject.SetActive(true);
		float dur = helpTweener.Duration;
		helpTweener.Reset();
		helpTweener.Tween();
		
		while (helpTweener.IsTweening) {
			// Help alpha follows the tween's progress, for example CurrentT 0.25 with duration 0.5
			// gives 0.5. The value is set to 1 afterwards in case the last frame fell short.
			help.alpha = helpTweener.CurrentT / dur;
			yield return null;
		}

		help.alpha = 1;
	}

	private IEnumerator HideHelp() {
		float dur = helpTweener.Duration;
		helpTweener.TweenBack();
		
		while (helpTweener.IsTweening) {
			help.alpha = helpTweener.CurrentT / dur;
			yield return null;
		}

		help.alpha = 0;
		help.gameObject.SetActive(false);
	}

	private void HandleButtonClicked(OrganizeButton.ACTION action) {
		if (isAnimating) { return; }

		switch (action) {
		case OrganizeButton.ACTION.SHOW_OR_END:
			// In any state other than VIEW or ORGANIZE this action does nothing.
			if (state == InGameInputController.STATE.VIEW) {
				ShowConfirmWindow();
			} else if (state == InGameInputController.STATE.ORGANIZE) {
				inputController.EndOrganize();
			}
			break;
		case OrganizeButton.ACTION.HIDE_CONFIRM:
			HideConfirmWindow(true);
			break;
		case OrganizeButton.ACTION.START_ORGANIZE:
			HideConfirmWindow(false);
			inputController.ChangeState(InGameInputController.STATE.ORGANIZE);
			break;
		}
	}

	public void ShowConfirmWindow() {
		StartCoroutine(StartShowingConfirm());
	}

	private IEnumerator StartShowingConfirm() {
		isAnimating = true;
		confirmWindow.SetActive(true);
		inputController.ChangeState(InGameInputController.STATE.CONFIRM);

		confirmTweener.Reset();
		confirmTweener.Tween();

		confirmBackground.alpha = 0;

		float t = 0;
		float dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			// The dim background rises to half alpha over 0.2 seconds. The window tween may still
			// be running, so it is awaited after.
			confirmBackground.alpha = t / dur * 0.5f;
			yield return null;
		}

		while (confirmTweener.IsTweening) {
			yield return null;
		}

		isAnimating = false;
	}

	public void HideConfirmWindow(bool changeState) {
		StartCoroutine(StartHidingConfirm(changeState));
	}

	private IEnumerator StartHidingConfirm(bool changeState) {
		isAnimating = true;
		confirmTweener.TweenBack();
		
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) { t = dur; }
			// The background fades from 0.5 to 0 over 0.3 seconds before the window is
			// deactivated.
			confirmBackground.alpha = (1 - t / dur) * 0.5f;
			yield return null;
		}

		while (confirmTweener.IsTweening) {
			yield return null;
		}

		confirmWindow.SetActive(false);
		// Only the cancel path returns to VIEW. START_ORGANIZE sets ORGANIZE itself right after
		// calling this.
		if (changeState) {
			inputController.ChangeState(InGameInputController.STATE.VIEW);
		}
		isAnimating = false;
	}
}
