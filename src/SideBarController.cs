/*
 * Slides a side panel of buttons in and out in response to world events: the player's turn,
 * notifications, entering battle, fortress changes, explicit show requests and the victory or
 * game-over screens. Show tweens the panel in and enables the buttons only after the tween ends.
 * Hide disables them at once and tweens back. Each request first stops any running show coroutine,
 * so the latest event wins.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/SideBarController")]
public class SideBarController : MonoBehaviour {
    public UIButton[] buttons;
    
    private AzureTweener tweener;
    /// <summary>
    /// True only while the bar is meant to be up for the player's turn, so a closing notification
    /// brings the bar back only in that case.
    /// </summary>
    private bool shouldShow;
    /// <summary>
    /// Cleared for good by the victory or game-over screen, after which Show does nothing.
    /// </summary>
    private bool isNotOver = true;

    // Use this for initialization
    private void Start () {
        tweener = GetComponent<AzureTweener>();
        tweener.Reset();
        EnableButtons(false);

        WorldController.Instance.TurnChanged += OnTurnChanged;
        WorldController.Instance.NotifShown += HandleNotifShown;
        WorldVictoryController.VictoryShown += HandleEndShown;
        WorldGameOverController.GameOverShown += HandleEndShown;
        WorldController.Instance.EnteringBattle += HandleEnteringBattle;
        WorldController.Instance.FortressChanged += HandleFortressChanged;
        WorldController.Instance.ShowIssued += HandleShowIssued;
    }

    private void OnDestroy () {
        WorldController.Instance.TurnChanged -= OnTurnChanged;
        WorldController.Instance.NotifShown -= HandleNotifShown;
        WorldVictoryController.VictoryShown -= HandleEndShown;
        WorldGameOverController.GameOverShown -= HandleEndShown;
        WorldController.Instance.EnteringBattle -= HandleEnteringBattle;
        WorldController.Instance.FortressChanged -= HandleFortressChanged;
        WorldController.Instance.ShowIssued -= HandleShowIssued;
    }

    private void HandleShowIssued (bool show) {
        if (show) Show();
        else Hide();
    }

    private void HandleFortressChanged (Fortress fort) {
        // A null fortress shows the bar without setting shouldShow.
        if (fort == null) Show();
        else {
            shouldShow = false;
            Hide();
        }
    }

    private void HandleEndShown () {
        shouldShow = false;
        isNotOver = false;
        StopAllCoroutines();
        Hide();
    }

    private void HandleNotifShown (bool shown) {
        if (shown) Hide();
        else if (shouldShow) Show();
    }

    /// <summary>
    /// Show / hide control panel depending if in battle or not
    /// </summary>
    /// <param name="enter">If set to <c>true</c> we enter the battle field.</param>
    private void HandleEnteringBattle (bool enter) {
        if (enter) {
            shouldShow = false;
            Hide();
        } else {
            Show();
        }
    }

    private void OnTurnChanged (bool isPlayerTurn) {
        if (isPlayerTurn) {
            shouldShow = true;
            Show();
        } else {
            shouldShow = false;
            Hide();
        }
    }

    private void Show () {
        StopAllCoroutines();
        if (isNotOver) StartCoroutine(ShowAndEnable());
    }

    private void Hide () {
        StopAllCoroutines();
        EnableButtons(false);
        tweener.TweenBack();
    }

    private IEnumerator ShowAndEnable () {
        tweener.Tween();

        while (tweener.IsTweening) yield return null;

        EnableButtons(true);
    }

    private void EnableButtons (bool enable) {
        for (int i = 0; i < buttons.Length; i++) {
            // Turning off the colliders is what blocks clicks while the bar is hidden or still
            // moving.
            buttons[i].collider.enabled = enable;
        }
    }
    
}
