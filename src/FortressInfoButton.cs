/*
 * Button component that plays a sound for its configured action and broadcasts that action through
 * a static event shared by all instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("World/FortressInfoButton")]
public class FortressInfoButton : MonoBehaviour {
    public enum ACTION {
        SHOW, 
        HIDE, 
        ATTACK
    }
    public ACTION action;

    public static event Action<ACTION> ButtonPressed;

    /// <summary>
    /// Maps each action to its sound clip name, filled once in the static constructor.
    /// </summary>
    private static Dictionary<ACTION, string> sounds;

    static FortressInfoButton() {
        sounds = new Dictionary<ACTION, string>();
        sounds.Add(ACTION.SHOW, "pop up");
        sounds.Add(ACTION.HIDE, "pop up");
        sounds.Add(ACTION.ATTACK, "SFX_Next");
    }
    
    private void Start() {
    }

    private void OnClick() {
        // With no subscriber, a click neither plays a sound nor raises the event.
        if (ButtonPressed != null) {
            AzureSoundManager2D.PlaySFX(sounds[action]);
            ButtonPressed(action);
        }
    }
}
