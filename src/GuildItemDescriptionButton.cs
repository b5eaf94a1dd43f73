/*
 * Closes the item description or buys the item currently described. Both go through the first
 * GuildItemMenuController found in the scene, which all instances share, and the static Pressed
 * event is then raised with the action.
 */
using UnityEngine;

public class GuildItemDescriptionButton : MonoBehaviour
{
	public static event System.Action<ACTION> Pressed;
	
	public enum ACTION
	{
		HIDE, BUY
	}
	
	private static GuildItemMenuController itemController;
	
	public ACTION action;
	
	void Awake ()
	{
		if (!itemController)
			itemController = FindObjectOfType<GuildItemMenuController> ();
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnClick ()
	{
		switch (action) {
		case ACTION.HIDE:
			itemController.HideDesc ();
			break;
		case ACTION.BUY:
			itemController.BuyItem ();
			break;
		}
		
		if (Pressed != null)
			Pressed (action);
	}
}
