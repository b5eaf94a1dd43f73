/*
 * Shop jewel button that shows the amount for its configured ACTION and, on click, broadcasts that
 * ACTION through a static event for whichever listener handles the purchase. Conversion entries
 * also show the price they cost.
 */
using UnityEngine;

public class ShopJewelButton : MonoBehaviour
{
    public enum ACTION
    {
        JEWEL1 = 1,
        JEWEL2 = 2,
        JEWEL3 = 3,
        JEWEL4 = 4,
        JEWEL5 = 5,
        JEWEL6 = 6,
        SAPPHIRE1 = 7,
        SAPPHIRE2 = 8,
        SAPPHIRE_TO_EMERALD1 = 9,
        SAPPHIRE_TO_EMERALD2 = 10,
        SAPPHIRE3 = 11,
        SAPPHIRE4 = 12,
        SAPPHIRE5 = 13,
        SAPPHIRE_TO_EMERALD3 = 14,
        SAPPHIRE_TO_EMERALD4 = 15,
        SAPPHIRE_TO_EMERALD5 = 16,
        SAPPHIRE6 = 17,
    }

    /// <summary>
    /// Used as the key into ZenvonixConstants.IAPJewel, and for the conversion entries into
    /// ConvertTable, so it must be present in those tables.
    /// </summary>
    public ACTION action;
    public UILabel valueLabel;
    public UILabel priceLabel;

    /// <summary>
    /// Static, so one subscriber hears every ShopJewelButton and tells them apart by the ACTION
    /// argument.
    /// </summary>
    public static event System.Action<ShopJewelButton.ACTION> ButtonPressed;


    void Start()
    {
        // "#,#" adds group separators, so 12000 shows as "12,000", while a zero amount formats as
        // an empty string.
        valueLabel.text = ZenvonixConstants.IAPJewel[action].ToString("#,#");

        // Only the sapphire-to-emerald actions write priceLabel, using the Key of their
        // ConvertTable pair. Every other action keeps the label's existing text.
        switch(action)
        {
            case ACTION.SAPPHIRE_TO_EMERALD1:
            case ACTION.SAPPHIRE_TO_EMERALD2:
            case ACTION.SAPPHIRE_TO_EMERALD3:
            case ACTION.SAPPHIRE_TO_EMERALD4:
            case ACTION.SAPPHIRE_TO_EMERALD5:
                priceLabel.text = ZenvonixConstants.ConvertTable[action].Key.ToString("#,#");
            break;
        }
    }

    void OnClick()
    {
        if(ButtonPressed != null)
        {
            ButtonPressed(action);
        }

        // The click sound plays whether or not anything is subscribed.
        AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
    }
}
