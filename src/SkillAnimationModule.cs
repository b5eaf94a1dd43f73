/*
 * Base for skill animations, holding the assigned SkillResult, the isPlaying flag and a static
 * BattleAnimationController shared by all modules.
 */
using UnityEngine;

public class SkillAnimationModule : MonoBehaviour {
    protected static BattleAnimationController battleAnim;

    protected bool isPlaying;
    protected SkillResult skill;

    public bool IsPlaying { get { return isPlaying; } }

    protected virtual void Start() {
        // Subclasses call this again at the start of their play coroutine, so the controller is
        // found again after any module's OnDestroy cleared it.
        if (!battleAnim) battleAnim = FindObjectOfType<BattleAnimationController>();
    }

    protected virtual void OnDestroy() {
        battleAnim = null;
    }

    public virtual void AssignSkill(SkillResult skill) {
        this.skill = skill;
    }

    public virtual void Play() {

    }

}
