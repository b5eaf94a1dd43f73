/*
 * Plays a shot that hits every affected target at once: after the caster's cast1, one
 * AnimateParticle coroutine per affected target places that target's particle on it and drives its
 * hit or evade reaction, damage text and death or ailment display. StartPlaying then waits on the
 * coroutine stored last, plays the cast-off, lifts the blackout and returns the caster to its
 * battle position.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationFatalShot : SkillAnimationModule {

    public ParticleSystem[] particles;

    public override void Play() {
        if (!isPlaying) StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying() {
        isPlaying = true;
        var user = skill.User;

        Start();

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);
        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        Coroutine anim = null;
        Coroutine shake = null;
        for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) continue;

            if (shake == null) battleAnim.ShakeCamera(10, 0.5f, 5f);
            anim = StartCoroutine(AnimateParticle(i));
        }

        battleAnim.PlayUnitAnimation(user, "cast2");
        // anim holds only the last started AnimateParticle, so this waits on that one. With no
        // affected target it is null and the wait lasts one frame.
        yield return anim;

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

    IEnumerator AnimateParticle(int index) {
        var target = skill.Targets[index];
        Vector3 pos = target.transform.position;
        pos.z = -50f;
        particles[index].transform.position = pos;
        particles[index].Play();
        AzureSoundManager2D.PlaySFX(skill.SkillName);

        // Timing follows the particle's duration. For a 1.0s effect the stagger starts at 0.1s and
        // runs 0.9s, so it ends with the particle, and the text appears at 0.1 + 0.4 = 0.5s.
        float staggerDuration = particles[index].duration;

        yield return new WaitForSeconds(0.1f);

        Coroutine stagger = null;
        if (skill.IsHit[index]) {
            stagger = battleAnim.PlayStagger(target, staggerDuration - 0.1f);
            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(target);
        } else {
            stagger = battleAnim.PlayEvade(target);
        }

        yield return new WaitForSeconds(staggerDuration * 0.4f);

        battleAnim.ShowTextWithIndex(skill.Texts[index], target, index);
        if (skill.IsHit[index]) target.UpdateHealth();
        if (target.IsDead) battleAnim.PlayDead(target);
        else target.ShowAilments();

        while(particles[index].isPlaying) yield return null;
        while(battleAnim.IsShowingText) yield return null;
        while(battleAnim.IsPlayingDead) yield return null;

        yield return stagger;

        // Survivors return to idle; dead targets keep the death state played above.
        if (!target.IsDead) target.PlayIdleAnimation();
    }
}
