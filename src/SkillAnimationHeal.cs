/*
 * Plays a single-target heal: the effect is placed on the first target and the caster casts. After
 * textDelay seconds the heal texts appear and that target's health bar refreshes. The module waits
 * for text and particle to end before the cast-off, blackout removal and return to position.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationHeal : SkillAnimationModule {

    public ParticleSystem particle;
    /// <summary>
    /// Seconds from the start of the particle and cast2 to the texts and health update. The field
    /// is public, so each instance can use its own value.
    /// </summary>
    public float textDelay = 0.3f;


    public override void Play() {
        if (!isPlaying) StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying() {
        isPlaying = true;
        var user = skill.User;
        // Only Targets[0] is used for placement and the health refresh, so the array must not be
        // empty.
        var target = skill.Targets[0];

        Vector3 pos = target.transform.position;
        pos.z = -50f;
        transform.position = pos;

        Start();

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

        yield return new WaitForSeconds(textDelay);

        battleAnim.ShowTexts(skill.Texts, skill.Targets);
        target.UpdateHealth();

        while(battleAnim.IsShowingText) yield return null;
        while(particle.isPlaying) yield return null;

        yield return battleAnim.PlayUnitAnimation(user, "castoff");
        user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        yield return battleAnim.SetBlackout(false, 0.25f);
        user.BackToBattlePosition();
        while(user.IsMoving) yield return null;
        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }

}
