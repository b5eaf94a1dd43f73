/*
 * Moves a single glow highlight onto the health bar of whichever character the input controller
 * reports, and hides it in the ORGANIZE and BATTLE states. It listens to both of the input
 * controller singleton's events from Start until OnDestroy.
 */
using UnityEngine;

public class HealthbarGlowController : MonoBehaviour
{
	public HealthbarGlower glower;
	
	private InGameInputController.STATE currentState;
	
	private void OnDestroy()
	{
		InGameInputController.Instance.CharacterChanged -= HandleCharacterChanged;
		InGameInputController.Instance.StateChanged -= HandleStateChanged;
	}
	
	// Use this for initialization
	void Start () 
	{
		InGameInputController.Instance.CharacterChanged += HandleCharacterChanged;
		InGameInputController.Instance.StateChanged += HandleStateChanged;
	}

	private void HandleStateChanged(InGameInputController.STATE state)
	{
		currentState = state;
		switch(state)
		{
			case InGameInputController.STATE.ORGANIZE:
			case InGameInputController.STATE.BATTLE:
				glower.gameObject.SetActive(false);
			break;
		}
	}

	private void HandleCharacterChanged(InGameCharacter chara)
	{
		// currentState changes only through StateChanged, so it holds the enum's default value
		// until the first event.
		if(currentState == InGameInputController.STATE.ORGANIZE)
			return;
		if(chara == null)
		{
			glower.gameObject.SetActive(false);
		}
		else
		{
			// Reparented under the character's health bar so that it follows it, offset 21 units
			// down with z 1.
			glower.transform.parent = chara.healthbar.transform;
			glower.transform.localPosition = new Vector3(0, -21f, 1);
			glower.gameObject.SetActive(true);
			glower.SetFlag(chara.isEnemy);
		}
		
	}
}
