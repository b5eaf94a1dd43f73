/*
 * Raises the static ButtonPressed event when the attached NGUI button is clicked.
 */
using UnityEngine;

public class NotEnoughCloseButton : MonoBehaviour
{
    public static event System.Action ButtonPressed;

    void Start()
    {
    }

    void OnClick()
    {
        if (ButtonPressed != null)
        {
            ButtonPressed();
        }
    }
}
