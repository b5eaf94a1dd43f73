/*
 * Retreat-window button that broadcasts its configured ACTION through a static event. When the
 * player defends a capital fortress, retreat is forbidden, the disabler sprite is shown, and
 * pressing displays a hint instead.
 */
using UnityEngine;
using System;

[AddComponentMenu("Ingame/ConfirmRetreatButton")]
public class ConfirmRetreatButton : MonoBehaviour {

    public enum ACTION
    {
        SHOW,
        HIDE,
        RETREAT
    }

    public ACTION action;

    public UISprite disabler;

    public static event Action<ACTION> ButtonPressed;
    private bool canRetreat;
    private UIButton button;

	void Start () {
	    button = GetComponent<UIButton>();
        canRetreat = Communicator.IsAttacking ? true : (Communicator.FortressType != FORTRESS_TYPE.CAPITAL);
        if (disabler != null)
        {
            disabler.gameObject.SetActive(!canRetreat);
        }
	}

    void OnPress(bool pressed)
    {
        // When retreat is allowed the hint popup is never shown; otherwise it stays up while the
        // button is held and hides on release.
        if (canRetreat) return;

        if (pressed)
        {
            InGameInfoController.Show(button, HolyEmpireHelper.Capitalize("you must defend your capital"));
        }
        else
        {
            InGameInfoController.Hide();
        }
    }

    void OnClick()
    {
        if (!canRetreat)
        {
            return;
        }
        if(ButtonPressed !=null)
        {
            ButtonPressed(action);
        }

		AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
    }

}
