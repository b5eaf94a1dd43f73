/*
 * Plays a self-buff placed at the caster's position. After the charge animation the particle plays
 * with the sound clip named "Forbidden Adrenaline", the camera shakes 0.5s later, and 0.7s after
 * that the texts appear and the caster's health bar refreshes. When text and particle end, the
 * caster idles, the blackout lifts and the caster moves back.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationKillerInstinct : SkillAnimationModule {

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
        AzureSoundManager2D.PlaySFX("Forbidden Adrenaline");

        yield return new WaitForSeconds(0.5f);

        battleAnim.ShakeCamera(20, 0.3f, 5f);

        // Texts therefore appear 1.2s after the particle starts.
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
