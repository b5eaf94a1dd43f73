/*
 * Plays a configurable per-target attack. The caster can first move to the centre and charge.
 * Then, for each affected target, it plays its attack sound and cast animation and starts a
 * ShowOuja coroutine, which places that target's particle, waits hitDelay, plays the hit or evade
 * reaction, shows text, applies damage and plays death or ailments. Targets are spaced by
 * nextDelay. playingCount, raised and lowered by each ShowOuja, lets StartPlaying wait until every
 * one has finished before the cast-off and return.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationOujaField : SkillAnimationModule {

    public ParticleSystem[] oujas;
    public float hitDelay = 0.2f;
    public float nextDelay;
    public bool moveToCenter;
    /// <summary>
    /// When set, the cast animation plays only for index 0. It is tied to that index, not to the
    /// first affected target, so if target 0 is skipped no cast plays.
    /// </summary>
    public bool animateOnce;
    public bool charge;

    private int playingCount;
    /// <summary>
    /// When false, a missed target gets no particle or skill sound, only the evade and text.
    /// </summary>
    public bool showMiss = true;

    public override void Play() {
        if (!isPlaying) StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying() {
        isPlaying = true;
        var user = skill.User;

        Start();

        Vector3 pos = user.isEnemy ? battleAnim.GetEnemyCenterPos() : battleAnim.GetPlayerCenterPos();
        transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);
        user.UpdateAP();

        if (moveToCenter) yield return battleAnim.MoveUnitToCenter(user);
        if (charge) {
            AzureSoundManager2D.PlaySFX("Skill_Charge");
            yield return battleAnim.PlayChargeAnimation(user);
        }

        for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) continue;

            if (i == 0) {
                AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
                yield return battleAnim.PlayUnitAnimation(user, "cast1");
                battleAnim.PlayUnitAnimation(user, "cast2");
            }
            else if (!animateOnce) {
                AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
                yield return battleAnim.PlayUnitAnimation(user, "cast1");
                battleAnim.PlayUnitAnimation(user, "cast2");
            }

            if (showMiss) {
                AzureSoundManager2D.PlaySFX(skill.SkillName);
            }
            StartCoroutine(ShowOuja(oujas[i], i));

            // At 0 there is no pause between targets, so with animateOnce set the remaining
            // ShowOuja coroutines all start in the same frame.
            if (nextDelay > 0f) yield return new WaitForSeconds(nextDelay);
        }

        while(playingCount > 0) {
            yield return new WaitForSeconds(0.1f);
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");
        if (moveToCenter) battleAnim.PlayMoveBack(user, true);
        else user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        yield return battleAnim.SetBlackout(false, 0.25f);
        while(user.IsMoving) yield return null;
        user.BackToBattlePosition();
        while(user.IsMoving) yield return null;
        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }

    IEnumerator ShowOuja(ParticleSystem ouja, int index) {
        playingCount++;
        var target = skill.Targets[index];
        Vector3 pos = target.transform.position;
        pos.z = -50f;
        ouja.transform.position = pos;

        if(showMiss || skill.IsHit[index]) {
            AzureSoundManager2D.PlaySFX(skill.SkillName);
            ouja.Play();
        }

        yield return new WaitForSeconds(hitDelay);

        Coroutine stagger = null;
        bool shouldPlayDead = false;
        if (skill.IsHit[index]) {
            battleAnim.ShakeCamera(7, 0.3f, 5f);
            stagger = battleAnim.PlayStagger(target, 1f);
            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(target);
        } else stagger = battleAnim.PlayEvade(target);

        // Death is predicted from the HP still shown before the bar updates. Shown HP 30 with
        // damage 30 gives 0, so the death animation plays; shown HP 31 does not.
        shouldPlayDead = target.healthbar.CurrentShownHP - skill.Damages[index] <= 0;
        
        battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
        if (skill.IsHit[index]) target.UpdateHealth(skill.Damages[index]);
        // Yielding here keeps playingCount raised until the death animation ends.
        if (shouldPlayDead) yield return battleAnim.PlayDead(target);
        else target.ShowAilments();

        yield return stagger;

        if (!shouldPlayDead) target.PlayIdleAnimation();

        while(battleAnim.IsShowingText) yield return null;
        playingCount--;
    }

}
