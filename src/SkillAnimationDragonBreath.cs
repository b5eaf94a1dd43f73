/*
 * Plays a breath attack on all affected targets. The user moves to a fixed point, the tweener runs
 * forward and back around the breath particle, and the targets react one by one in random order.
 * Health, deaths and ailments for all targets are then applied together, and the coroutine waits
 * for texts, deaths, the particle and the last stagger. The user finishes with cast2 and castoff,
 * moves back and returns to its battle position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationDragonBreath : SkillAnimationModule
{
    public ParticleSystem particle;
    public AzureTweener tweener;

    public override void Play()
    {
        if (isPlaying) return;

        StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying()
    {
        isPlaying = true;

        InGameCharacter user = skill.User;
        
        Start();

        Vector3 pos = new Vector3(0f, 0f, -50f);
        transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        // Only x and y are set, so the user keeps its own z.
        pos = user.transform.position;
        pos.x = 140f;
        pos.y = 85f;

        battleAnim.MoveUnitTo(user, pos, false);

        AzureSoundManager2D.PlaySFX("Dash");

        while (user.IsMoving)
        {
            yield return null;
        }

        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        tweener.Reset();
        particle.Play();
        battleAnim.ShakeCamera(6, 1f, 8f);

        AzureSoundManager2D.PlaySFX(skill.SkillName);

        tweener.Tween();

        while (tweener.IsTweening)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);
        
        // TweenBack is not waited for; it runs on while the targets react.
        tweener.TweenBack();

        float staggerDuration = 1f;

        yield return new WaitForSeconds(0.3f);

        // indexes holds every target position. Each pass picks one at random and removes it by
        // value, which works because the values are unique. With four targets the picks might run
        // 2, 0, 3, 1; affected targets react 0.1 seconds apart, and skipped ones cost no delay.
        List<int> indexes = new List<int>();
        for (int i = 0; i < skill.Targets.Length; i++)
        {
            indexes.Add(i);
        }

        Coroutine stagger = null;
        
        while (indexes.Count > 0)
        {
            int i = indexes[AzureRNG.PickRandomIndex(indexes.Count)];

            if (!skill.IsAffectedBySkill[i])
            {
                indexes.Remove(i);
                continue;
            }

            // stagger is replaced on every pass, so only the last picked target's reaction is
            // awaited later.
            if (skill.IsHit[i])
            {
                stagger = battleAnim.PlayStagger(skill.Targets[i], staggerDuration);
                battleAnim.PlayHitSound(skill.User);
                battleAnim.PlayGetHitSound(skill.Targets[i]);
            }
            else
            {
                stagger = battleAnim.PlayEvade(skill.Targets[i]);
            }

            indexes.Remove(i);
            yield return new WaitForSeconds(0.1f);
        }

        // Effects apply in index order, not in the random order of the reactions, and all at once
        // with no waits.
        for (int i = 0; i < skill.Targets.Length; i++)
        {
            if (!skill.IsAffectedBySkill[i])
            {
                continue;
            }

            battleAnim.ShowTextWithIndex(skill.Texts[i], skill.Targets[i], i);

            InGameCharacter target = skill.Targets[i];

            if (skill.IsHit[i])
            {
                target.UpdateHealth();
            }

            if (target.IsDead)
            {
                battleAnim.PlayDead(target);
            }
            else
            {
                target.ShowAilments();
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
        
        for (int i = 0; i < skill.Targets.Length; i++)
        {
            if (!skill.IsAffectedBySkill[i])
            {
                continue;
            }

            InGameCharacter target = skill.Targets[i];

            if (!target.IsDead)
            {
                target.PlayAnimation(target.IsStunned ? "stun" : "idle");
            }
        }

        // cast2 plays only here, after the targets' reactions and before castoff.
        yield return battleAnim.PlayUnitAnimation(user, "cast2");

        yield return battleAnim.PlayUnitAnimation(user, "castoff");

        battleAnim.PlayMoveBack(user, true);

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
