/*
 * Shows the player's emerald balance in a label: Start fills it from the scene's PlayerController,
 * and every EmeraldChanged event updates it until the object is destroyed.
 */
using UnityEngine;

public class MainMenuEmeraldController : MonoBehaviour
{
    public UILabel emeraldAmount;

    // Use this for initialization
    void Start()
    {
        PlayerController playerControl = FindObjectOfType<PlayerController>();

        HandleEmeraldChanged(playerControl.Emerald);
        PlayerController.EmeraldChanged += HandleEmeraldChanged;
    }

    void OnDestroy()
    {
        PlayerController.EmeraldChanged -= HandleEmeraldChanged;
    }

    void HandleEmeraldChanged(int amount)
    {
        // The display is capped at 999999, so 1234567 shows as 999,999 with the current culture's
        // group separator. Zero is written as "0" because the "#,#" format gives an empty string
        // for zero.
        int amnt = (amount > 999999) ? 999999 : amount;

        emeraldAmount.text = (amount == 0) ? "0" : amnt.ToString("#,#");
    }
}
