/*
 * Plays an area blast on the side the caster is not on. 0.3s after the cast, every affected target
 * reacts in the same frame: a 1.2s stagger on a hit or an evade on a miss. Texts, health updates
 * and death or ailment display follow at once for all of them. When the particle, texts and death
 * animations finish, survivors idle before the caster's cast-off and return.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationImpulse : SkillAnimationModule {

    public ParticleSystem particle;

    public override void Play() {
        if (!isPlaying) StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying() {
        isPlaying = true;
        var user = skill.User;

        Start();

        Vector3 pos = user.isEnemy ? battleAnim.GetPlayerCenterPos() : battleAnim.GetEnemyCenterPos();
        pos.z = -50f;
        transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);
        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        particle.Play();
        AzureSoundManager2D.PlaySFX(skill.SkillName);

        battleAnim.PlayUnitAnimation(user, "cast2");
        battleAnim.ShakeCamera(4, 1.5f, 5f);

        float staggerDuration = 1.2f;

        yield return new WaitForSeconds(0.3f);

        Coroutine stagger = null;
        for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) continue;

            if (skill.IsHit[i]) {
                // stagger is overwritten on each pass, so the later wait covers only the last
                // affected target's reaction. The others use the same 1.2s and start in the same
                // frame.
                stagger = battleAnim.PlayStagger(skill.Targets[i], staggerDuration);
                battleAnim.PlayGetHitSound(skill.Targets[i]);
            } else stagger = battleAnim.PlayEvade(skill.Targets[i]);
        }

        for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) continue;
            battleAnim.ShowTextWithIndex(skill.Texts[i], skill.Targets[i], i);
            var target = skill.Targets[i];

            if (skill.IsHit[i]) target.UpdateHealth();
            if (target.IsDead) battleAnim.PlayDead(target);
            else target.ShowAilments();
        }

        while(particle.isPlaying) yield return null;
        while(battleAnim.IsShowingText) yield return null;
        while(battleAnim.IsPlayingDead) yield return null;

        yield return stagger;

        for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) continue;
            var target = skill.Targets[i];
            if (!target.IsDead) target.PlayIdleAnimation();
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");
        user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        yield return battleAnim.SetBlackout(false, 0.25f);
        while(user.IsMoving) yield return null;
        user.BackToBattlePosition();
        while(user.IsMoving) yield return null;
        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }

}
