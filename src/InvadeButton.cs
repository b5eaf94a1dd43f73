/*
 * Only raises the static ButtonPressed event with its action. Turning the invasion on or off
 * happens in its listeners.
 */
using UnityEngine;

public class InvadeButton : MonoBehaviour
{
	public static event System.Action<ACTION> ButtonPressed;
	
	public enum ACTION
	{
		INVADE_ON, INVADE_OFF
	}
	
	public ACTION action;

	// Use this for initialization
	void Start ()
	{
	}
	
	void OnClick ()
	{
		if (ButtonPressed != null)
			ButtonPressed (action);
	}
}
