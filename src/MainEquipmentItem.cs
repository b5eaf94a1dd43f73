/*
 * Shows one equipment slot of the equipment menu. On enable it reads ownership and count from
 * PlayerController, tints its sprite and sets its amount label. A click raises the static
 * EquipmentSelected event. MainEquipmentMenuController handles that event by calling Highlight on
 * this item and Unhighlight on the previous one.
 */
using System;
using UnityEngine;

public class MainEquipmentItem : MonoBehaviour
{
    public UISprite sprite;
    public UIButton button;
    public UILabel amount;

    public int id = 1;
    public Color defaultColor = Color.white;

    public Color selectedColor = new Color(1.0f, 0.455f, 0.455f, 1.0f);

    bool isHighlighted;

    bool owned;
    public bool Owned {
        get { return owned; }
    }

    int ownedAmount;
    public int OwnedAmount {
        get { return ownedAmount; }
    }

    /// <summary>
    /// Shared by every item and found lazily: OnEnable, Available and HasBeenOwned each look it up
    /// if it is not yet set.
    /// </summary>
    static PlayerController player;

    public static event Action<MainEquipmentItem> EquipmentSelected;

    public UIAtlas Atlas {
        get { return sprite.atlas; }
    }

    public bool Available {
        get {
            if (!player) {
                player = FindObjectOfType<PlayerController>();
            }
            // Available means a count above zero right now, while HasBeenOwned can be true with a
            // count of zero.
            return player.GetEquipAmount(id) > 0;
        }
    }

    public bool HasBeenOwned {
        get {
            if (!player) {
                player = FindObjectOfType<PlayerController>();
            }
            return player.HasOwnedEquipment(id);
        }
    }

    static Color unlockedColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    static Color lockedColor = ZenvonixConstants.COLOR_EQUIP_LOCKED;
    
    // Use this for initialization
    void Start()
    {
        
    }

    void OnEnable()
    {
        if (!player) {
            player = FindObjectOfType<PlayerController>();
        }
        UpdateInfo();
    }

    void UpdateInfo()
    {
        owned = player.HasOwnedEquipment(id);
        ownedAmount = player.GetEquipAmount(id);

        // A never-owned item uses lockedColor. An owned item with a count above zero is white, and
        // one with zero uses the grey unlockedColor.
        var usedColor = ownedAmount > 0 ? Color.white : unlockedColor;
        sprite.color = owned ? usedColor : lockedColor;

        if (owned) {
            // An owned item shows its count, or 0 for any count at or below zero; a never-owned
            // item shows a dash.
            amount.text = ownedAmount <= 0 ? "0" : ownedAmount.ToString();
        } 
        else {
            amount.text = "-";
        }
    }

    void OnClick()
    {
        Select();
        AzureSoundManager2D.PlaySFX("SFX_ITEM_BUTTON");
    }

    public void Select()
    {
        if (EquipmentSelected != null) {
            EquipmentSelected(this);
        }
    }

    public void Highlight()
    {
        // isHighlighted turns repeat calls into no-ops, so the button colour is only rewritten on
        // a change.
        if (isHighlighted) {
            return;
        }
        button.defaultColor = selectedColor;
        button.UpdateColor(true);
        isHighlighted = true;
    }

    public void Unhighlight()
    {
        if (!isHighlighted) {
            return;
        }
        button.defaultColor = defaultColor;
        button.UpdateColor(true);
        isHighlighted = false;
    }
}
