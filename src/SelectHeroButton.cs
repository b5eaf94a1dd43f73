using UnityEngine;

public class SelectHeroButton : MonoBehaviour 
{
	public enum ACTION {SELECT};
	public ACTION action;
	public int unitID = 9;
	
	/// <summary>
	/// Static, so one subscription hears every button, and listeners must unsubscribe themselves.
	/// </summary>
	public static event System.Action<ACTION, int, UI2DSprite> ButtonPressed;

	public UISprite lockIcon;
	public UISprite equipIcon;

	//we need a pointer to our sprite so we can snag the frame name from it when we select it
	UI2DSprite sprite;

	
	void Start ()
	{
		sprite = GetComponent<UI2DSprite>();
	}

	void OnClick ()
	{
		// Null until some screen subscribes.
		if (ButtonPressed != null)
		{
			ButtonPressed(action, unitID, sprite);
		}
	}
}
