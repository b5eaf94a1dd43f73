/*
 * Raises Pressed with the inspector-set action when OnClick is called; with no subscribers nothing
 * happens.
 */
using UnityEngine;
using System;

public class MainMenuEventButton : MonoBehaviour
{
    public enum ACTION
    {
        CLOSE,
    }

    public ACTION action;

    public event Action<ACTION> Pressed;

    void Start()
    {

    }

    void OnClick()
    {
        if (Pressed != null)
        {
            Pressed(action);
        }
    }
}
