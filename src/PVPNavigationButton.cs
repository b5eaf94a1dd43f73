/*
 * Raises the static Pressed event with the inspector-chosen page when this object is clicked, if
 * anything is subscribed.
 */
using UnityEngine;
using System;

public class PVPNavigationButton : MonoBehaviour {
	public PVPController.Page action;
	
	public static event Action<PVPController.Page> Pressed;
	void Start() {
	}
	
	void OnClick(){
	    if (PVPNavigationButton.Pressed != null) {
            PVPNavigationButton.Pressed(action);
	    }
	}
}
