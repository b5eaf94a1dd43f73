/*
 * Turns a click on a UI button into a call on the scene's GuildController, chosen by the action
 * field, then raises the static Pressed event with that action. The controller reference is a
 * static found once and shared by every button. GuildController changes the back button's action
 * at run time through SetAction, so that one button can close whichever menu is open.
 */
using UnityEngine;

[AddComponentMenu ("World/GuildButton")]
public class GuildButton : MonoBehaviour
{
	public enum ACTION
	{
		SHOW, HIDE, SHOW_UNIT, SHOW_ITEM, HIDE_UNIT, HIDE_ITEM, SHOW_UNIT_STATUS, HIDE_UNIT_STATUS, SHOW_QUEST, HIDE_QUEST
	}
	
	public static event System.Action<ACTION> Pressed;
	
	public ACTION action;
	
	/// <summary>
	/// Shared by every instance. Awake searches the scene only while this is unset or points at a
	/// destroyed object, which Unity's overloaded bool treats as false.
	/// </summary>
	private static GuildController guild;
	
	void Awake ()
	{
		if (!guild)
			guild = FindObjectOfType (typeof(GuildController)) as GuildController;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	
	void OnClick ()
	{
		// Where a sound plays, SHOW_UNIT, SHOW_ITEM and SHOW_QUEST play it before the controller
		// call, and their HIDE_ counterparts play it after. SHOW, HIDE and the unit-status pair
		// play none here.
		switch (action) {
		case ACTION.SHOW:
			guild.Show ();
			break;
		case ACTION.HIDE:
			guild.Hide ();
			break;
		case ACTION.SHOW_UNIT:
			AzureSoundManager2D.PlaySFX (ZenvonixSounds.ButtonNames [ZenvonixSounds.Button.Button1]);
			guild.ShowUnit ();
			break;
		case ACTION.HIDE_UNIT:
			guild.HideUnit ();
			AzureSoundManager2D.PlaySFX (ZenvonixSounds.ButtonNames [ZenvonixSounds.Button.Button2]);
			break;
		case ACTION.SHOW_ITEM:
			AzureSoundManager2D.PlaySFX (ZenvonixSounds.ButtonNames [ZenvonixSounds.Button.Button1]);
			guild.ShowItem ();
			break;
		case ACTION.HIDE_ITEM:
			guild.HideItem ();
			AzureSoundManager2D.PlaySFX (ZenvonixSounds.ButtonNames [ZenvonixSounds.Button.Button2]);
			break;
		case ACTION.SHOW_UNIT_STATUS:
			guild.ShowUnitStatus ();
			break;
		case ACTION.HIDE_UNIT_STATUS:
			guild.HideUnitStatus ();
			break;
		case ACTION.SHOW_QUEST:
			AzureSoundManager2D.PlaySFX ("REV3 pop up");
			guild.ShowQuest ();
			break;
		case ACTION.HIDE_QUEST:
			guild.HideQuest ();
			AzureSoundManager2D.PlaySFX (ZenvonixSounds.ButtonNames [ZenvonixSounds.Button.Button2]);
			break;
		}
		
		// Fires on every click, even when GuildController dropped the call because a transition
		// was already running.
		if (Pressed != null)
			Pressed (action);
	}
	
	public void SetAction (ACTION action)
	{
		this.action = action;
	}
}
