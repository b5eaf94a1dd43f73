/*
 * Shows the action's fixed cost on the label once at start: quest and scout 1, riot 2, assassinate
 * and march 3.
 */
using UnityEngine;

public class ActionCostAdjuster : MonoBehaviour {
	public enum ACTION {
		QUEST,
		SCOUT,
		RIOT,
		ASSASSINATE,
		MARCH
	}
	
	public ACTION action;
	public UILabel label;
	
	void Start () {
		var num = 0;
		
		switch(action) {
		case ACTION.QUEST:
			num = 1;
			break;
		case ACTION.SCOUT:
			num = 1;
			break;
		case ACTION.RIOT:
			num = 2;
			break;
		case ACTION.ASSASSINATE:
			num = 3;
			break;
		case ACTION.MARCH:
			num = 3;
			break;
		}
		
		label.text = num.ToString();
	}
}
