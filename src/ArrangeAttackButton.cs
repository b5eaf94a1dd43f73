/*
 * Passes a click on this object to any static ButtonPressed subscribers.
 */
using UnityEngine;
using System;

public class ArrangeAttackButton : MonoBehaviour {
	
 	public static event Action ButtonPressed;
	
	void Start () {
	
	}
	
	void OnClick () {
		if(ButtonPressed != null) {
			ButtonPressed();
		}
	}
}
