/*
 * Runs the guild screen's open and close transitions as ordered queues of coroutine steps. Unless
 * a queue is already running, each public method appends steps to routines and starts RunRoutine,
 * which plays them one after another with the back button's collider off. Steps that finish
 * opening a menu point the back button's GuildButton at the matching hide action, so the single
 * back button closes the layer just opened. isRunning is the only guard, so calls arriving
 * mid-transition are dropped, not queued.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu ("World/GuildController")]
public class GuildController : MonoBehaviour
{
	public Camera mainCamera;
	
	public UIPanel GuildPanel;
	public UIWidget Background;
	public UIButton BackButton;
	public UISprite backButtonSprite;
	public GuildButton backButtonController;
	public GameObject TopMenu;
	public AzureTweener topUnitButton;
	public AzureTweener topItemButton;
	public AzureTweener topQuestButton;
	
	public GameObject ItemMenu;
	public UIScrollView ItemScrollView;
	public GuildItemMenuController ItemMenuController;
	
	public UnitMenuController unitMenu;
		
	public GameObject UnitStatusMenu;
	public UnitStatusMenuController statusController;

	public GuildQuestController questController;
	
	/// <summary>
	/// Pending steps, consumed from the front by RunRoutine. Iterator steps are built when queued,
	/// but their bodies run only when RunRoutine reaches them, so each one sees the state the
	/// previous step left.
	/// </summary>
	private List<IEnumerator> routines;
	private bool isRunning;
	
	void Awake ()
	{
		routines = new List<IEnumerator> (4);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void Show ()
	{
		// The background fades in first, then the three top buttons slide in. The main camera is
		// switched off only once both have finished.
		if (!isRunning) {
			AddRoutine(StartShowingBackground ());
			AddRoutine(StartShowingTopMenu ());
			AddRoutine(EnableMainCamera(false));
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void Hide ()
	{
		if (!isRunning) {
			// Reverse of Show: the main camera is switched back on before the background fade-out
			// begins.
			AddRoutine(StartHidingTopMenu ());
			AddRoutine(EnableMainCamera(true));
			AddRoutine(StartHidingBackground ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void ShowUnit ()
	{
		if (!isRunning) {
			AddRoutine(StartShowingBackground ());
			AddRoutine(EnableMainCamera(false));
			AddRoutine(StartShowingUnitMenu ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void HideUnit ()
	{
		if (!isRunning) {
			AddRoutine(StartHidingUnitMenu ());
			AddRoutine(EnableMainCamera(true));
			AddRoutine(StartHidingBackground ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void ShowItem ()
	{
		if (!isRunning) {
			AddRoutine(StartShowingItemMenu ());
			AddRoutine(EnableMainCamera(false));
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void HideItem ()
	{
		if (!isRunning) {
			AddRoutine(EnableMainCamera(true));
			AddRoutine(StartHidingItemMenu ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void ShowUnitStatus ()
	{
		if (!isRunning) {
			// The unit menu is fully hidden and deactivated before the status menu appears.
			// HideUnitStatus does the reverse.
			AddRoutine(StartHidingUnitMenu ());
			AddRoutine(StartShowingUnitStatusMenu ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void HideUnitStatus ()
	{
		if (!isRunning) {
			AddRoutine(StartHidingUnitStatusMenu ());
			AddRoutine(StartShowingUnitMenu ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void ShowQuest ()
	{
		if (!isRunning) {
			// Unlike the other steps, this step is chosen at queue time. Whether it is null
			// depends on the quest panel's state now, not when RunRoutine reaches it.
			AddRoutine(questController.Show ());
			StartCoroutine (RunRoutine ());
		}
	}
	
	public void HideQuest ()
	{
		if (!isRunning) {
			AddRoutine(questController.Hide ());
			StartCoroutine (RunRoutine ());
		}
	}

	private void AddRoutine(IEnumerator routine)
	{
		routines.Add (routine);
	}
	
	/// <summary>
	/// Takes the head of the queue each pass and removes it after it finishes, so the count is read
	/// once up front. A null head (quest panel already animating) is not run but is still removed.
	/// </summary>
	private IEnumerator RunRoutine ()
	{
		isRunning = true;
		// The back button stays unclickable until the last step has finished and any new action
		// set through SetAction is in place.
		BackButton.collider.enabled = false;
		int count = routines.Count;
		for (int i = 0; i < count; i++) {
			if (routines [0] != null) {
				yield return StartCoroutine (routines [0]);
			}
			routines.RemoveAt (0);
		}
		
		BackButton.collider.enabled = true;
		isRunning = false;
	}
	
	private IEnumerator EnableMainCamera (bool enable)
	{
		// Completes on its first step, so it only marks the point in the sequence where the camera
		// toggles.
		mainCamera.enabled = enable;
		yield break;
	}
	
	private IEnumerator StartShowingBackground ()
	{
		// Resets the panel's position and makes the background and back-button sprite transparent
		// before the fade starts.
		GuildPanel.transform.localPosition = Vector3.zero;
		GuildPanel.gameObject.SetActive (true);
		Background.alpha = 0;
		backButtonSprite.alpha = 0;
		
		Color startColor = ZenvonixConstants.COLOR_TRANSPARENT;
		Color targetColor = Color.white;
		
		// Fades over 0.25 s. t is clamped to the duration so the last frame lands exactly on
		// white; with 0.1 s frames the lerp factor goes 0.4, 0.8, 1.0.
		float t = 0;
		float duration = 0.25f;
		while (t < duration) {
			t += Time.deltaTime;
			if (t >= duration)
				t = duration;
			
			Color color = Color.Lerp (startColor, targetColor, t / duration);
			Background.color = color;
			backButtonSprite.color = color;
			yield return null;
		}
	}
	
	private IEnumerator StartHidingBackground ()
	{
		Color startColor = Color.white;
		Color targetColor = ZenvonixConstants.COLOR_TRANSPARENT;
		
		float t = 0;
		float duration = 0.25f;
		while (t < duration) {
			t += Time.deltaTime;
			if (t >= duration)
				t = duration;
			
			Color color = Color.Lerp (startColor, targetColor, t / duration);
			Background.color = color;
			backButtonSprite.color = color;
			yield return null;
		}
		
		// The panel is deactivated only after the fade has completed.
		GuildPanel.gameObject.SetActive (false);
	}
	
	private IEnumerator StartShowingTopMenu ()
	{
		TopMenu.SetActive (true);
		topUnitButton.Reset ();
		topItemButton.Reset ();
		topQuestButton.Reset ();
		
		// The buttons start 0.1 s apart, each with its own sound. The step waits only on the quest
		// button, started last, before setting the back button to HIDE.
		topUnitButton.Tween ();
		
		AzureSoundManager2D.PlaySFX ("SFX_GuildOpenClose");
		
		yield return new WaitForSeconds (0.1f);
		
		topItemButton.Tween ();
		
		AzureSoundManager2D.PlaySFX ("SFX_GuildOpenClose");
		
		yield return new WaitForSeconds (0.1f);
		
		topQuestButton.Tween ();
		
		AzureSoundManager2D.PlaySFX ("SFX_GuildOpenClose");
		
		while (topQuestButton.IsTweening)
			yield return null;
		
		backButtonController.SetAction (GuildButton.ACTION.HIDE);
	}
	
	private IEnumerator StartHidingTopMenu ()
	{
		topQuestButton.TweenBack ();
		
		AzureSoundManager2D.PlaySFX ("SFX_GuildClose");
		
		yield return new WaitForSeconds (0.1f);
		
		topItemButton.TweenBack ();
		
		AzureSoundManager2D.PlaySFX ("SFX_GuildClose");
		
		yield return new WaitForSeconds (0.1f);
		
		topUnitButton.TweenBack ();
		
		AzureSoundManager2D.PlaySFX ("SFX_GuildClose");
		
		while (topUnitButton.IsTweening)
			yield return null;
		
		TopMenu.SetActive (false);
		
	}
	
	private IEnumerator StartShowingItemMenu ()
	{
		ItemMenu.SetActive (true);
		ItemMenuController.Show ();
		
		while (ItemMenuController.IsAnimating)
			yield return null;
		
		backButtonController.SetAction (GuildButton.ACTION.HIDE_ITEM);
	}
	
	private IEnumerator StartHidingItemMenu ()
	{
		ItemMenuController.Hide ();
		
		while (ItemMenuController.IsAnimating)
			yield return null;
		
		// The scroll view is reset before deactivation so the list starts at its beginning next
		// time. The back button then goes back to closing the whole guild.
		ItemScrollView.ResetPosition ();
		ItemMenu.SetActive (false);
		backButtonController.SetAction (GuildButton.ACTION.HIDE);
		
		yield return null;
	}
	
	private IEnumerator StartShowingUnitMenu ()
	{
		unitMenu.Show ();
		while (unitMenu.IsAnimating)
			yield return null;
		
		backButtonController.SetAction (GuildButton.ACTION.HIDE_UNIT);
	}
	
	private IEnumerator StartHidingUnitMenu ()
	{
		unitMenu.Hide ();
		while (unitMenu.IsAnimating)
			yield return null;
		unitMenu.gameObject.SetActive (false);
	}
	
	private IEnumerator StartShowingUnitStatusMenu ()
	{
		UnitStatusMenu.SetActive (true);
		statusController.Show ();
		while (statusController.IsAnimating)
			yield return null;
		
		backButtonController.SetAction (GuildButton.ACTION.HIDE_UNIT_STATUS);
	}
	
	private IEnumerator StartHidingUnitStatusMenu ()
	{
		statusController.Hide ();
		while (statusController.IsAnimating)
			yield return null;
		UnitStatusMenu.SetActive (false);
	}
}
