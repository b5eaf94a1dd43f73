/*
 * Slides the invasion panel in when the world enters the INVADE state and out on NORMAL or ATTACK,
 * fading the cancel button in step with the tweener. Any other state is ignored.
 */
using UnityEngine;
using System.Collections;

public class InvasionPanelController : MonoBehaviour
{
	public AzureTweener tweener;
	public UIPanel cancelButton;
	public GameObject root;
	
	private bool isAnimating = false;

	// Use this for initialization
	void Start ()
	{
		cancelButton.gameObject.SetActive (false);
		tweener.Reset ();
		
		WorldController.Instance.StateChanged += HandleStateChanged;
	}

	private void OnDestroy()
	{
		WorldController.Instance.StateChanged -= HandleStateChanged;
	}
	
	private void HandleStateChanged (WorldController.STATE state)
	{
		switch (state) {
		case WorldController.STATE.INVADE:
			// A state change that arrives while a show or hide is running is dropped, not queued.
			if (!isAnimating)
				StartCoroutine (Show ());
			break;
		case WorldController.STATE.NORMAL:
		case WorldController.STATE.ATTACK:
			if (!isAnimating)
				StartCoroutine (Hide ());
			break;
		}
	}
	
	private IEnumerator Show ()
	{
		isAnimating = true;
		float dur = tweener.Duration;
		cancelButton.gameObject.SetActive (true);
		cancelButton.collider.enabled = false;
		tweener.Reset ();
		tweener.Tween ();
		
		while (tweener.IsTweening) {
			// Alpha follows tween progress: with a Duration of 0.5 and a CurrentT of 0.25, it is
			// 0.5. The collider stays off until the slide ends.
			cancelButton.alpha = tweener.CurrentT/dur;
			yield return null;
		}		
		
		cancelButton.alpha = 1;
		cancelButton.collider.enabled = true;
		isAnimating = false;
	}
	
	private IEnumerator Hide ()
	{
		isAnimating = true;
		
		float dur = tweener.Duration;
		
		tweener.TweenBack ();
		
		while (tweener.IsTweening) {
			cancelButton.alpha = tweener.CurrentT/dur;
			yield return null;
		}		
		
		cancelButton.alpha = 0;
		cancelButton.gameObject.SetActive (false);
		isAnimating = false;
	}
}
