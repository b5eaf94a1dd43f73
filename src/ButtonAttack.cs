/*
 * Drives the attack command button. It tracks the input state and the selected character through
 * controller events. When a live allied character is selected in a targeting or action state, it
 * sets the melee or ranged icon, the AP colour and the disabled overlay. Clicking toggles between
 * targeting and no state. Pressing while attacks are blocked shows the reason.
 */
using UnityEngine;

public class ButtonAttack : ButtonInGame {
    private InGameInputController.STATE state;

    private InGameCharacter character;

    public UIButton button;
    public UISprite attack;
    public UILabel apCost;
    public UISprite disabler;
    public UISprite restriction;
    public UILabel outOfRange;

    private Color pressedColor;

    /// <summary>
    /// Set only through Enable; it gates both the click toggle and the press tooltip.
    /// </summary>
    private bool canAttack;

    protected override void Start() {
        base.Start();

        // The base Start subscribes to state changes; this adds character changes, and OnDestroy
        // removes both.
        InGameInputController.Instance.CharacterChanged += CharacterChangedHandler;

        apCost.text = 2.ToString();

        // Caches the pressed colour before Highlight overwrites the default and disabled colours
        // with it.
        pressedColor = button.pressed;
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        InGameInputController.Instance.CharacterChanged -= CharacterChangedHandler;
    }

    private void CharacterChangedHandler(InGameCharacter character) {
        this.character = character;

        UpdateButton();
    }

    protected override void StateChangedHandler(InGameInputController.STATE state) {
        this.state = state;

        UpdateButton();
    }

    private void UpdateButton() {
        // In other states the icon and the enabled flag keep their last values; only the highlight
        // below is refreshed.
        switch (state) {
            case InGameInputController.STATE.TARGETING:
            case InGameInputController.STATE.TARGETING_SKILL:
            case InGameInputController.STATE.TARGETING_ITEM:
            case InGameInputController.STATE.ACTION:
                if (character != null && character.IsExist && !character.IsDead && !character.isEnemy) {
                    attack.spriteName = character.IsMelee ? "short" : "ranged";

                    bool canAttack = character.IsAPEnoughToAttack;
                    // The out-of-range label and the stun icon show on their own, but attacking is
                    // enabled only when it is unrestricted and AP is enough.
                    Restrict(character.IsAttackRestricted, canAttack);
                    HighlightAP(canAttack);
                }
                break;
        }

        Highlight(state == InGameInputController.STATE.TARGETING);
    }

    private void Enable(bool shouldEnable) {
        this.canAttack = shouldEnable;

        disabler.gameObject.SetActive(!shouldEnable);
    }

    private void Restrict(bool shouldRestrict, bool shouldEnable) {
        bool outOfRange = character.IsOutOfRange;
        this.outOfRange.gameObject.SetActive(outOfRange);
        restriction.gameObject.SetActive(character.IsStunned);

        Enable(!shouldRestrict && shouldEnable);
    }

    private void HighlightAP(bool enough) {
        apCost.color = enough ? Color.white : Color.red;
    }

    private void Highlight(bool shouldHighlight) {
        Color color = shouldHighlight ? pressedColor : Color.white;
        // Targeting shrinks the button to 0.85 scale; a tween duration of 0 applies the scale at
        // once.
        Vector3 scale = shouldHighlight ? Vector3.one * 0.85f : Vector3.one;
        button.defaultColor = color;
        button.disabledColor = color;
        TweenScale.Begin(button.gameObject, 0, scale);
        button.UpdateColor(true);
    }

    private void OnPress(bool pressed) {
        // Shows tooltips only while attacking is blocked. The checks run in order, so out of range
        // takes precedence over stun, and stun over AP.
        if (canAttack) {
            return;
        }

        if (pressed) {
            string message = string.Empty;
            if (character.IsOutOfRange) {
                message = "Out of range";
            }
            else if (character.IsStunned) {
                message = "Stunned unit cannot attack";
            }
            else if (!character.IsAPEnoughToAttack) {
                message = "Not enough AP";
            }

            InGameInfoController.Show(button, HolyEmpireHelper.Capitalize(message));
        }
        else {
            InGameInfoController.Hide();
        }
    }

    private void OnClick() {
        // The sound plays even when the click is then ignored.
        AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
        if (!canAttack) {
            return;
        }

        if (state == InGameInputController.STATE.TARGETING) {
            ButtonInGame.inputController.ChangeState(InGameInputController.STATE.NONE);
        }
        else {
            ButtonInGame.inputController.ChangeState(InGameInputController.STATE.TARGETING);
        }
    }
}
