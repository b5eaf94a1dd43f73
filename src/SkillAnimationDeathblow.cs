/*
 * Plays a dash strike that can reach two units. The target at Range 0 gets the main particle, and
 * one other target, if there is one, gets particle2 a quarter second later. The user dashes to
 * just in front of the first target and casts, and the camera shakes while each target staggers or
 * evades by its hit flag. Damage, deaths and ailments are applied per target, the second 0.1
 * seconds after the first. The coroutine then waits for texts, deaths, the main particle and the
 * last stagger before the user moves back and returns.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationDeathblow : SkillAnimationModule
{
    public ParticleSystem particle;
    public ParticleSystem particle2;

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
        InGameCharacter target1 = null;
        InGameCharacter target2 = null;

        // The unit at Range 0 becomes target1, and any other unit becomes target2; with several
        // non-zero targets, the last one wins. target1 is read below without a null check, so
        // Targets must contain a unit at Range 0.
        for (int i = 0; i < skill.Targets.Length; i++)
        {
            if (skill.Targets[i].Range == 0)
            {
                target1 = skill.Targets[i];
            }
            else
            {
                target2 = skill.Targets[i];
            }
        }

        Vector3 pos = target1.transform.position;
        pos.z = -50f;
        particle.transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        Vector3 targetPos = target1.transform.position;

        AzureSoundManager2D.PlaySFX("Dash");

        // Vector3.back is (0, 0, -1), so the user stops at the target's x and y, one unit lower on
        // z.
        yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, true);

        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        particle.Play();

        AzureSoundManager2D.PlaySFX(skill.SkillName);

        battleAnim.PlayUnitAnimation(user, "cast2");

        battleAnim.ShakeCamera(10, 0.4f, 5f);

        Coroutine stagger = null;

        if (skill.IsHit[0])
        {
            stagger = battleAnim.PlayStagger(target1, 1f);
            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(target1);
        }
        else
        {
            stagger = battleAnim.PlayEvade(target1);
        }

        // On the two-target path, stagger is replaced by target2's coroutine, so only that one is
        // awaited later.
        if (target2 != null)
        {
            yield return new WaitForSeconds(0.25f);

            Vector3 targetPos2 = target2.transform.position;
            targetPos2.z = -50f;
            particle2.transform.position = targetPos2;
            particle2.Play();

            AzureSoundManager2D.PlaySFX(skill.SkillName);

            if (skill.IsHit[1])
            {
                stagger = battleAnim.PlayStagger(target2, 1f);
                battleAnim.PlayHitSound(skill.User);
                battleAnim.PlayGetHitSound(target2);
            }
            else
            {
                stagger = battleAnim.PlayEvade(target2);
            }
        }       

        battleAnim.ShowTexts(skill.Texts, skill.Targets);
        
        if (skill.IsHit[0])
        {
            target1.UpdateHealth();            
        }

        // A dead target plays its death animation; only a living target shows ailments.
        if (target1.IsDead)
        {
            battleAnim.PlayDead(target1);
        }
        else
        {
            target1.ShowAilments();
        }

        if (target2 != null)
        {
            yield return new WaitForSeconds(0.1f);

            if (skill.IsHit[1])
            {
                target2.UpdateHealth();                
            }

            if (target2.IsDead)
            {
                battleAnim.PlayDead(target2);
            }
            else
            {
                target2.ShowAilments();
            }
        }        

        while (battleAnim.IsShowingText)
        {
            yield return null;
        }

        while (battleAnim.IsPlayingDead)
        {
            yield return null;
        }

        while (particle.isPlaying)
        {
            yield return null;
        }

        yield return stagger;

        if (!target1.IsDead)
        {
            // Stunned survivors return to the stun animation rather than idle.
            target1.PlayAnimation(target1.IsStunned ? "stun" : "idle");
        }
        
        if (target2 != null && !target2.IsDead)
        {
            target2.PlayAnimation(target2.IsStunned ? "stun" : "idle");
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");

        battleAnim.PlayMoveBack(user, true);

        battleAnim.HideSkillName();
        
        yield return battleAnim.SetBlackout(false, 0.25f);

        // PlayMoveBack was started without waiting, so the user may still be walking;
        // BackToBattlePosition starts only after that move ends.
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
