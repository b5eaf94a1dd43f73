/*
 * Handles one tab of the equipment menu, with its own items and scroll view. A click raises the
 * static TabSelected event, and MainEquipmentMenuController then hides the previous tab and calls
 * Show on this one. The HighlightFirst and HighlightItem methods select the tab and a matching
 * item, then centre the scroll view on that item.
 */
using System;
using UnityEngine;

public class MainEquipmentTab : MonoBehaviour
{
    public GameObject tabRoot;
    public UIButton button;
    public UIScrollView scrollView;
    public MainEquipmentItem[] items;
    public UICenterOnChild centerer;

    public Color defaultColor = Color.white;
    public Color selectedColor = Color.red;

    bool isShown;

    public static event Action<MainEquipmentTab> TabSelected;

    // Use this for initialization
    void Start()
    {

    }

    void Select()
    {
        if (TabSelected != null) {
            TabSelected(this);
        }
    }

    void OnClick()
    {
        Select();
        AzureSoundManager2D.PlaySFX("SFX_TabStatus");
    }

    public void Show()
    {
        // Show and Hide are no-ops when already in that state, so the button colour and the root
        // change once per switch.
        if (isShown) {
            return;
        }

        button.defaultColor = selectedColor;
        button.UpdateColor(true);
        isShown = true;

        tabRoot.SetActive(true);
    }

    public void Hide()
    {
        if (!isShown) {
            return;
        }

        // The scroll position is reset on hide, so the tab reopens at its start.
        scrollView.ResetPosition();

        button.defaultColor = defaultColor;
        button.UpdateColor(true);
        isShown = false;

        tabRoot.SetActive(false);
    }

    /// <summary>
    /// Selects the first item, in array order, with a count above zero and returns true; returning
    /// false leaves the selection unchanged.
    /// </summary>
    public bool HighlightFirstItem()
    {
        for (int i = 0; i < items.Length; i++) {
            if (items[i].Available) {
                Select();
                items[i].Select();
                centerer.CenterOn(items[i].transform);
                return true;
            }
        }

        return false;
    }

    public bool HighlightFirstOwnedItem()
    {
        for (int i = 0; i < items.Length; i++) {
            if (items[i].HasBeenOwned) {
                Select();
                items[i].Select();
                centerer.CenterOn(items[i].transform);
                return true;
            }
        }

        return false;
    }

    public bool HighlightItem(int id)
    {
        for (int i = 0; i < items.Length; i++) {
            if (items[i].id == id) {
                Select();
                items[i].Select();
                centerer.CenterOn(items[i].transform);
                return true;
            }
        }

        return false;
    }
}
