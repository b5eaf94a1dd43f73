/*
 * Broadcasts its configured YES or NO action to all subscribers of a static event on OnClick.
 */
using UnityEngine;

public class RandomEventButton : MonoBehaviour
{
    public enum ACTION
    {
        YES,
        NO,
    }

    public ACTION action;
    public static event System.Action<RandomEventButton.ACTION> Pressed;

    void Start()
    {
    }

    void OnClick()
    {
        if (Pressed != null)
            Pressed(action);
    }
}
