/*
 * Cancel or confirm button of the upgrade dialog that broadcasts its ACTION through a static
 * event.
 */
using UnityEngine;

public class UpgradeBonusConfirmButton : MonoBehaviour
{
    public enum ACTION
    {
        CANCEL,
        CONFIRM,
    }

    public ACTION action;
    public static event System.Action<ACTION> Pressed;


    void Start()
    {

    }

    void OnClick()
    {
        if(Pressed != null)
        {
            Pressed(action);
        }
    }
}
