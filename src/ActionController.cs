/*
 * Shows and hides an action panel in response to the input controller's state and
 * selected-character events. Show and Hide start a forward or reverse tween and set a flag. One
 * AutoHide coroutine at a time waits for the tween to finish, then sets the panel active or
 * inactive from that flag. The last state received is cached so that character changes can be
 * judged against it.
 */
using UnityEngine;
using System.Collections;

public class ActionController : MonoBehaviour {
	public AzurePositionTweener tweener;

	/// <summary>
	/// Set only by StateHandler. Until the first StateChanged event it holds the enum's default
	/// value.
	/// </summary>
	private InGameInputController.STATE state;
	/// <summary>
	/// Visibility that AutoHide applies once the tween stops. The last Show or Hide call before
	/// that moment wins.
	/// </summary>
	private bool hide;
	private bool isAutoHiding;
	
	// Use this for initialization
	void Start () {
		InGameInputController.Instance.StateChanged += StateHandler;
		InGameInputController.Instance.CharacterChanged += CharacterHandler;

		tweener.Reset();
	}

	void OnDestroy()
	{
		InGameInputController.Instance.CharacterChanged -= CharacterHandler;
		InGameInputController.Instance.StateChanged -= StateHandler;
	}

	void CharacterHandler (InGameCharacter character)
	{
		// A UnityEngine.Object converts to false when it is null or destroyed, so clearing or
		// losing the selection hides the panel.
		if (!character)
		{
			Hide ();
			return;
		}
		
		if (!character.isEnemy)
		{
			switch (state)
			{
			case InGameInputController.STATE.NONE:
			case InGameInputController.STATE.ACTION:
			case InGameInputController.STATE.TARGETING:
				Show ();
				return;				
			}
		}

		// For example, an enemy selected in TARGETING_SKILL shows the panel, while an enemy
		// selected in ACTION falls through and hides it.
		if (state == InGameInputController.STATE.TARGETING_SKILL)
		{
			Show ();
			return;
		}

		Hide ();
	}
	
	void StateHandler (InGameInputController.STATE state)
	{
		this.state = state;

		// Any state not listed here, such as NONE or TARGETING, leaves visibility unchanged.
		switch (state)
		{
		case InGameInputController.STATE.BATTLE:
		case InGameInputController.STATE.INVENTORY:
		case InGameInputController.STATE.TARGETING_SKILL:
		case InGameInputController.STATE.TARGETING_ITEM:
		case InGameInputController.STATE.RESULT:
			Hide ();
			break;
		case InGameInputController.STATE.ACTION:
			Show();
			break;
		}
	}

	void Show ()
	{
		tweener.gameObject.SetActive(true);
		tweener.Tween ();
		hide = false;

		if (!isAutoHiding)
			StartCoroutine (AutoHide ());
	}

	void Hide ()
	{		
		// If the panel is already inactive, Hide does nothing, so no reverse tween plays on a
		// hidden panel.
		if (tweener.gameObject.activeSelf)
		{
			tweener.TweenBack();
			hide = true;
			
			if (!isAutoHiding)
				StartCoroutine (AutoHide ());
		}	
	}

	IEnumerator AutoHide()
	{
		isAutoHiding = true;

		while (tweener.IsTweening)
			yield return null;

		// Example: Show, then Hide before the tween ends, leaves hide set to true, so the panel is
		// deactivated.
		tweener.gameObject.SetActive(!hide);
		isAutoHiding = false;
	}
}
