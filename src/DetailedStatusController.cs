/*
 * Shows a character's stats in a status bar that tweens in and out, driven by two events from the
 * InGameInputController singleton. StateHandler records the latest input state in the state field
 * and hides the bar outside VIEW, VIEW_ENEMY and ORGANIZE. ShowStatusBar reads that stored state
 * to decide whether a newly selected character's stats are filled in and the bar tweened in, or
 * the bar is sent back.
 */
using UnityEngine;

public class DetailedStatusController : MonoBehaviour
{
    public ObjectTweener tweener;
    public UILabel acc;
    public UILabel eva;
    public UILabel cr;
    public UILabel cd;
    public UILabel hp;
    public UILabel ap;

    private InGameInputController.STATE state;

	private void Start()
	{
        // These subscriptions are removed in OnDestroy, so the singleton stops calling back into a
        // destroyed component.
        InGameInputController.Instance.StateChanged += StateHandler;
        InGameInputController.Instance.CharacterChanged += ShowStatusBar;
	}

	private void OnDestroy()
	{
        InGameInputController.Instance.StateChanged -= StateHandler;
        InGameInputController.Instance.CharacterChanged -= ShowStatusBar;
	}

    private void ShowStatusBar(InGameCharacter character)
    {
        if(character != null)
        {
            if(character.isEnemy)
            {
                // Enemies are shown in any state except the two targeting states.
                if(state != InGameInputController.STATE.TARGETING && state != InGameInputController.STATE.TARGETING_SKILL)
                {
                    ShowStatus(character);
                    tweener.Tween();
                }
            }
            else if(state == InGameInputController.STATE.VIEW || state == InGameInputController.STATE.VIEW_ENEMY || state == InGameInputController.STATE.ORGANIZE)
            {
                ShowStatus(character);
                tweener.Tween();
            }
            else
            {
                // A non-enemy character selected outside the viewing and organizing states hides
                // the bar.
                tweener.TweenToStart();
            }
        }
        else
        {
            // A null character also hides the bar.
            tweener.TweenToStart();
        }
    }

    private void ShowStatus(InGameCharacter character)
    {
        acc.text = character.Accuracy.ToString() + "%";
        eva.text = character.Evasion.ToString() + "%";
        cr.text = character.CriticalRate.ToString() + "%";
        // CriticalDamage is shown as a bonus over a base of 100%: 0.5 gives 100 + 50 = "150%".
        cd.text = (100.0f + character.CriticalDamage * 100.0f).ToString() + "%";
        hp.text = character.Health + "/" + character.MaxHealth;
        ap.text = character.AP + "/" + character.MaxAP;
    }

    private void StateHandler(InGameInputController.STATE state)
    {
        this.state = state;
        // Any other state hides the bar, including an enemy's bar that ShowStatusBar showed in
        // such a state.
        if(state != InGameInputController.STATE.VIEW && state != InGameInputController.STATE.VIEW_ENEMY && state != InGameInputController.STATE.ORGANIZE)
        {
            tweener.TweenToStart();
        }
    }
}
