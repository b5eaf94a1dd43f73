/*
 * Places a fixed set of hand pointers over characters to show which ones the player can act on or
 * target. In PVP it listens to the input controller's state and selection events and picks the
 * pointers for each state. Static Hide and ShowSingle let other code drive the current instance
 * and do nothing when none exists. Pointer index i is bound to character index i; each shown
 * pointer is reparented under its character and tilted +45 degrees over allies or -45 degrees over
 * targets.
 */
using System;
using UnityEngine;

public class HandPointersController : MonoBehaviour {
    public HandPointer[] pointers;

    private InGameInputController controller;
    private InGameInputController.STATE currentState;
    private InGameCharacter selectedChar;

    private static HandPointersController instance;
    public static HandPointersController Instance {
        get { return instance; }
    }

    /// <summary>
    /// Records whether Start subscribed, so OnDestroy unsubscribes only in that case.
    /// </summary>
    private bool isPVP;

    private void OnDestroy() {
        if (isPVP) {
            InGameInputController.Instance.StateChanged -= HandleStateChanged;
            InGameInputController.Instance.CharacterChanged -= HandleCharacterChanged;
        }
        instance = null;
    }

	void Start () {
        instance = this;
        controller = InGameInputController.Instance;
        isPVP = Communicator.IsPVP;
        if (isPVP) {
            InGameInputController.Instance.StateChanged += HandleStateChanged;
            InGameInputController.Instance.CharacterChanged += HandleCharacterChanged;
        }
    }

    /// <summary>
    /// Selection only changes the pointers during ORGANIZE: picking a character hides them all, and
    /// clearing the pick shows every living ally, reserve included.
    /// </summary>
    private void HandleCharacterChanged(InGameCharacter selected) {
        selectedChar = selected;
        if (currentState != InGameInputController.STATE.ORGANIZE) {
            return;
        }

        if (selected != null) {
            HideAll();
        }
        else {
            ShowPointers(controller.allies, true);
        }
    }

    /// <summary>
    /// Chooses pointers per state. NONE with no selection shows living allies outside Range 2, and
    /// ORGANIZE shows all living allies. TARGETING marks enemies, only those at Range 0 when the
    /// selected character is melee. TARGETING_ITEM marks allies, TARGETING_SKILL follows the
    /// skill's target, and any other state hides them all.
    /// </summary>
    private void HandleStateChanged(InGameInputController.STATE state) {
        currentState = state;
        switch (state) {
            case InGameInputController.STATE.NONE:
                if (selectedChar == null) {
                    ShowPointers(controller.allies, false);
                }
                else {
                    HideAll();
                }
                break;
            case InGameInputController.STATE.ORGANIZE:
                ShowPointers(controller.allies, true);
                break;
            case InGameInputController.STATE.TARGETING:
                ShowTargetPointers(controller.enemies, (selectedChar.IsMelee ? true : false));
                break;            
            case InGameInputController.STATE.TARGETING_ITEM:
                ShowPointers(controller.allies, false);
                break;
            case InGameInputController.STATE.TARGETING_SKILL:
                ShowTargetPointers();
                break;

            default:
                HideAll();
                break;
        }
    }

    public static void Hide() {
        if (instance != null) {
            instance.HideAll();
        }
    }

    public static void ShowSingle(InGameCharacter chara) {
        if (instance != null) {
            instance.ShowSinglePointer(chara);
        }
    }

    public void HideAll() {
        for (int i = 0; i < pointers.Length; i++) {
            pointers[i].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Expects chars to hold at least as many entries as there are pointers. A pointer is shown
    /// when its character is alive and, unless includeReserve is set, its Range is not 2. Shown
    /// pointers sit one unit back along local z and have their tween reset.
    /// </summary>
    private void ShowPointers(InGameCharacter[] chars, bool includeReserve) {
        for (int i = 0; i < pointers.Length; i++) {
            var charae = (includeReserve ? true : chars[i].Range != 2);
            charae = (!chars[i].IsDead && charae);

            if (charae) {
                pointers[i].transform.parent = chars[i].transform;
                pointers[i].transform.localPosition = Vector3.back;
                pointers[i].transform.rotation = Quaternion.identity;
                pointers[i].transform.Rotate(0, 0, 45);
                pointers[i].tweener.Reset();
            }
            pointers[i].gameObject.SetActive(charae);
        }
    }

    /// <summary>
    /// Uses only the first pointer, placed over chara, and hides the rest.
    /// </summary>
    private void ShowSinglePointer(InGameCharacter chara) {
        for (int i = 0; i < pointers.Length; i++) {
            var charae = (i == 0);

            if (charae) {
                pointers[i].transform.parent = chara.transform;
                pointers[i].transform.localPosition = Vector3.back;
                pointers[i].transform.rotation = Quaternion.identity;
                pointers[i].transform.Rotate(0, 0, 45);
                pointers[i].tweener.Reset();
            }
            pointers[i].gameObject.SetActive(charae);
        }
    }

    /// <summary>
    /// With frontOnly, a pointer marks only living Range 0 enemies; otherwise it marks any living
    /// enemy whose Range is not 2.
    /// </summary>
    private void ShowTargetPointers(InGameCharacter[] chars, bool frontOnly) {
        for (int i = 0; i < pointers.Length; i++) {
            var charae = (frontOnly ? chars[i].Range == 0 : chars[i].Range != 2);
            charae = (!chars[i].IsDead && charae);

            if (charae) {
                pointers[i].transform.parent = chars[i].transform;
                pointers[i].transform.localPosition = Vector3.back;
                pointers[i].transform.rotation = Quaternion.identity;
                pointers[i].transform.Rotate(0, 0, -45);
                pointers[i].tweener.Reset();
            }
            pointers[i].gameObject.SetActive(charae);
        }
    }

    /// <summary>
    /// Reads the target of the first entry of the selected skill's first Effects group. RANDOM
    /// marks only the selected character, and a target not listed here leaves the pointers
    /// unchanged.
    /// </summary>
    private void ShowTargetPointers() {
        switch (controller.SelectedSkill.Effects[0][0].Target) {
            case INGAME_TARGET.SELF_ALLIES:
            case INGAME_TARGET.ALLIES:
                ShowPointers(controller.allies, false);
                break;
            
            case INGAME_TARGET.ENEMY_NEAR:
            case INGAME_TARGET.ENEMY_FAR:
            case INGAME_TARGET.ENEMIES:
            case INGAME_TARGET.ENEMY_SPLASH:
            case INGAME_TARGET.ENEMY_LOWER_AGI:
                ShowTargetPointers(controller.enemies, (selectedChar.IsMelee) ? true : false);
                break;
            case INGAME_TARGET.RANDOM:
                ShowSinglePointer(selectedChar);
                break;
        }
    }
}
