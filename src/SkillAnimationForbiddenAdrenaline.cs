/*
 * Plays a self-buff on the caster, with the effect placed on the caster. The caster plays its
 * charge animation, then the particle and skill sound start, the camera shakes 0.5s later, and
 * 0.7s after that the texts appear and the caster's health bar refreshes. Once text and particle
 * finish, the caster idles, the blackout lifts and the caster returns to position.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationForbiddenAdrenaline : SkillAnimationModule {

    public ParticleSystem particle;

    public override void Play() {
        if (!isPlaying) StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying() {
        isPlaying = true;
        var user = skill.User;

        Start();

        var pos = user.transform.position;
        pos.z = -50f;
        transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);
        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "charge");

        particle.Play();
        AzureSoundManager2D.PlaySFX(skill.SkillName);

        yield return new WaitForSeconds(0.5f);

        // The shake lands 0.5s into the effect and the texts 1.2s in.
        battleAnim.ShakeCamera(20, 0.2f, 7f);

        yield return new WaitForSeconds(0.7f);

        battleAnim.ShowTexts(skill.Texts, skill.Targets);
        user.UpdateHealth();

        while(battleAnim.IsShowingText) yield return null;
        while(particle.isPlaying) yield return null;

        user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        yield return battleAnim.SetBlackout(false, 0.25f);
        user.BackToBattlePosition();
        while(user.IsMoving) yield return null;
        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }

}
