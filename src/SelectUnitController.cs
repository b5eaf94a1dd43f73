/*
 * Drives a unit picker that cycles through the current ruler's unlocked unit IDs. It shows the
 * selected unit's sprite, name, deploy-cost stars and free count, and adds that unit to the
 * arrangement when the select button fires. Navigation and select clicks arrive through static
 * button events, while ArrangeUnitController's events refresh the view and mark when its showing
 * has finished. Each enable reloads the unlocked list and restarts at index 0. The select button
 * is greyed and its collider disabled when no free units remain, or when showing has finished and
 * the arrangement accepts no more units.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectUnitController : MonoBehaviour {
    public UISprite spritePreview;
    public UILabel amount;
    public UILabel unitName;
    public UISprite amountFrame;
    public UISprite nameFrame;
    public UISprite selectButtonFrame;
    public UISprite selectButtonBgr;
    public UILabel selectButtonLabel;
    public Color Dark1;
    public Color Dark2;
    public Color DefaultColorLabel;
    public UISprite[] stars;
    public Azure2DLayouter starLayouter;

    private int currentIndex = 0;
    private WorldController world;
    private List<int> unlockedUnit;
    /// <summary>
    /// Stays false until ArrangeUnitController raises FinishShowing; only then does UpdateUnit
    /// disable the select button because the arrangement is full.
    /// </summary>
    private bool finishShowing = false;
    private ArrangeUnitController controller;

    private void Start () {
        SelectUnitButton.ButtonPressed += AddUnit;
        SelectUnitNavigateButton.ButtonPressed += Navigate;
        ArrangeUnitController.UnitReturned += UpdateUnit;
        ArrangeUnitController.FinishShowing += UpdateSelectButton;

        if (!world) {
            world = FindObjectOfType<WorldController>();
        }
        if (!controller) {
            controller = FindObjectOfType<ArrangeUnitController>();
        }
    }

    private void OnDestroy () {
        SelectUnitButton.ButtonPressed -= AddUnit;
        SelectUnitNavigateButton.ButtonPressed -= Navigate;
        ArrangeUnitController.UnitReturned -= UpdateUnit;
        ArrangeUnitController.FinishShowing -= UpdateSelectButton;
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, so world is looked up here too.
    /// UpdateUnit indexes unlockedUnit at 0, so at least one unit must be unlocked.
    /// </summary>
    private void OnEnable () {
        if (!world) {
            world = FindObjectOfType<WorldController>();
        }
        unlockedUnit = world.GetCurrentRuler().GetUnlockedUnitID();
        currentIndex = 0;
        finishShowing = false;
        UpdateUnit();
    }

    private void Next () {
        if (unlockedUnit.Count <= 0) return;
        // Wraps around: with three units, Next from index 2 goes to 0, and Previous from 0 goes to
        // 2.
        currentIndex++;
        if (currentIndex >= unlockedUnit.Count) {
            currentIndex = 0;
        }
        UpdateUnit();
    }

    private void Previous () {
        if (unlockedUnit.Count <= 0) return;
        currentIndex--;
        if (currentIndex < 0) {
            currentIndex = unlockedUnit.Count - 1;
        }
        UpdateUnit();
    }

    private void Navigate (SelectUnitNavigateButton.DIRECTION direction) {
        // DOWN steps forward through the list and UP steps back.
        if (direction == SelectUnitNavigateButton.DIRECTION.DOWN) Next();
        else Previous();
    }

    private void UpdateSelectButton () {
        finishShowing = true;
        if (!controller.CanAddUnit()) DisableSelectButton();
    }

    private void AdjustStar (int cost) {
        for (int i = 0; i < stars.Length; i++) {
            // With a cost of 3 and five stars, the first three are shown and the rest hidden, and
            // then the layouter repositions them.
            stars[i].gameObject.SetActive(i < cost);
        }
        starLayouter.ApplyLayout();
    }

    /// <summary>
    /// Updates the UI to show the current unit
    /// </summary>
    private void UpdateUnit () {
        int unitID = unlockedUnit[currentIndex];
        
        string unitSprite = ZenvonixData.UnitDictionary[unitID].Name;
        spritePreview.spriteName = unitSprite;
        unitName.text = unitSprite;
        AdjustStar(ZenvonixData.UnitDictionary[unitID].DeployCost);
        int unitFreeAmount = world.GetCurrentRuler().GetFreeUnitCount(unitID);
        amount.text = unitFreeAmount.ToString();

        if (unitFreeAmount <= 0) {
            DarkenPreview();
        } else {
            NormalPreview();
            // controller may still be unset here because the first OnEnable runs before Start.
            if (!controller) {
                controller = FindObjectOfType<ArrangeUnitController>();
            }
            
            if (finishShowing && !controller.CanAddUnit()) {
                DisableSelectButton();
            }
        }
    }

    private void DisableSelectButton () {
        selectButtonFrame.color = Dark1;
        selectButtonBgr.color = Dark1;
        selectButtonLabel.color = Dark2;
        selectButtonFrame.collider.enabled = false;
    }

    private void EnableSelectButton () {
        selectButtonFrame.color = Color.white;
        selectButtonBgr.color = Color.white;
        selectButtonLabel.color = DefaultColorLabel;
        selectButtonFrame.collider.enabled = true;
    }

    private void DarkenPreview () {
        spritePreview.color = Dark1;
        amountFrame.color = Dark1;
        amount.color = Dark1;
        nameFrame.color = Dark1;
        unitName.color = Dark1;
        for (int i = 0; i < stars.Length; i++) {
            stars[i].color = Dark1;
        }
        DisableSelectButton();
    }

    private void NormalPreview () {
        spritePreview.color = Color.white;
        amountFrame.color = Color.white;
        amount.color = Color.white;
        nameFrame.color = Color.white;
        unitName.color = Color.white;
        for (int i = 0; i < stars.Length; i++) {
            stars[i].color = Color.white;
        }
        EnableSelectButton();
    }

    /// <summary>
    /// Adds current unit to the battleground
    /// </summary>
    private void AddUnit() {
        int unitID = unlockedUnit[currentIndex];
        controller.AddUnit(unitID);
        // Refreshes the view so the free count and the button state reflect the unit just placed.
        UpdateUnit();
        AzureSoundManager2D.PlaySFX("SFX_Assign");
    }
}
