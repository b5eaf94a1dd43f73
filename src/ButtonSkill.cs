using UnityEngine;

/// <summary>
/// A skill button of the action panel: aims the selected unit's first (0) or second (1) skill.
/// </summary>
public class ButtonSkill : ButtonInGame {
    public int skillIndex;

    protected override void StateChangedHandler(InGameInputController.STATE state) {
    }

    void OnClick() {
        AzureSoundManager2D.PlaySFX("SFX_IngameCommand");
        ButtonInGame.inputController.EnterTargetingSkill(skillIndex);
    }
}
