/*
 * Plays a single-target strike on Targets[0], and IsHit[0] chooses its course. On a hit, the user
 * charges and the pre-sound, the strike particle and the cast animations play; then the target
 * staggers and the camera shakes. On a miss, only the evade plays. Both paths show texts, but only
 * a hit refreshes health and ailments. The coroutine then waits for the particle, texts, death
 * animation, stagger and shake before restoring idle poses, fading the blackout and returning the
 * user.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationCrushingBlow : SkillAnimationModule
{
    public ParticleSystem opening;
    public ParticleSystem particle;

    public override void Play()
    {
        if (isPlaying) return;

        StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying()
    {
        isPlaying = true;
    
        Start();

        InGameCharacter user = skill.User;
        InGameCharacter target = skill.Targets[0];

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        Vector3 targetPos = target.transform.position;
        // The module takes the target's position unchanged, z included.
        transform.position = targetPos;

        user.UpdateAP();
        user.PlayAnimation("charge");

        yield return new WaitForSeconds(0.3f);

        opening.Play();
        
        // On a miss, shake stays null, so the later yield of it only waits one frame.
        Coroutine shake = null, stagger = null;

        if (skill.IsHit[0])
        {
            AzureSoundManager2D.PlaySFX(skill.SkillName + " Pre");
            particle.Play();

            yield return new WaitForSeconds(0.5f);

            AzureSoundManager2D.PlaySFX(skill.SkillName);

            yield return battleAnim.PlayUnitAnimation(user, "cast1");

            battleAnim.PlayUnitAnimation(user, "cast2");
            
            yield return new WaitForSeconds(0.3f);

            stagger = battleAnim.PlayStagger(target, 0.7f);
            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(target);
            shake = battleAnim.ShakeCamera(10, 0.3f, 7f);
        }
        else
        {
            stagger = battleAnim.PlayEvade(target);
            yield return new WaitForSeconds(0.3f);
        }       
              
        battleAnim.ShowTexts(skill.Texts, skill.Targets);

        if (skill.IsHit[0])
        {
            target.UpdateHealth();
            target.ShowAilments();
        }
        
        if (target.IsDead)
        {
            battleAnim.PlayDead(target);
        }

        while (particle.isPlaying)
        {
            yield return null;
        }

        while (battleAnim.IsShowingText)
        {
            yield return null;
        }

        while (battleAnim.IsPlayingDead)
        {
            yield return null;
        }

        yield return stagger;

        yield return shake;

        if (!target.IsDead)
        {
            target.PlayIdleAnimation();
        }

        // Only a hit ran cast1 and cast2, so castoff follows only then; a miss goes straight to
        // idle.
        if (skill.IsHit[0])
        {
            yield return battleAnim.PlayUnitAnimation(user, "castoff");
        }

        user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        
        yield return battleAnim.SetBlackout(false, 0.25f);

        while (user.IsMoving)
        {
            yield return null;
        }

        user.BackToBattlePosition();

        while (user.IsMoving)
        {
            yield return null;
        }

        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }
}
