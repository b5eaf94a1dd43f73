/*
 * Plays a configurable skill chosen by type. BUFF casts at the user's spot and shows texts.
 * OFFENSIVE dashes melee users to the first target and resolves hits and evades on every target.
 * Each path first highlights units, darkens the screen and shows the skill name, and each ends by
 * fading back and unhighlighting before clearing isPlaying. textDelay, shake and shakeDelay are
 * set per instance and tune the timing and camera shake of these paths.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationDefault : SkillAnimationModule
{
    public enum TYPE
    {
        BUFF = 1,
        OFFENSIVE = 2,
        DEFENSIVE = 3,
    }

    public ParticleSystem particle;
    public TYPE type = TYPE.BUFF;
    public float textDelay = 0.2f;
    /// <summary>
    /// Packs the three camera-shake arguments: x is cast to int for the first, and y and z pass
    /// unchanged. The default therefore calls ShakeCamera(10, 0.2f, 6.5f).
    /// </summary>
    public Vector3 shake = new Vector3(10f, 0.2f, 6.5f);
    public float shakeDelay;

    public override void Play()
    {
        if (isPlaying)
            return;

        Start();

        switch (type)
        {
            case TYPE.BUFF:
                StartCoroutine(StartPlayingBuff());
                break;
            case TYPE.OFFENSIVE:
                StartCoroutine(StartPlayingOffensive());
                break;
        }
    }

    IEnumerator StartPlayingBuff()
    {
        isPlaying = true;

        InGameCharacter user = skill.User;

        Vector3 pos = user.transform.position;
        pos.z = -50f;
        transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        user.UpdateHealth();
        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "charge");        

        particle.Play();

        AzureSoundManager2D.PlaySFX(skill.SkillName);

        // Texts follow the particle by textDelay, which is 0.2 seconds by default.
        yield return new WaitForSeconds(textDelay);

        battleAnim.ShowTexts(skill.Texts, skill.Targets);
        
        AzureSoundManager2D.PlaySFX("StatsUp");

        while (battleAnim.IsShowingText)
        {
            yield return null;
        }

        while (particle.isPlaying)
        {
            yield return null;
        }

        user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        
        yield return battleAnim.SetBlackout(false, 0.25f);

        user.BackToBattlePosition();

        while (user.IsMoving)
        {
            yield return null;
        }

        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }

    IEnumerator StartPlayingOffensive()
    {
        isPlaying = true;

        InGameCharacter user = skill.User;

        Vector3 pos = skill.Targets[0].transform.position;
        pos.z = -50f;
        transform.position = pos;

        Start();        

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        // Only melee users dash in; ranged users cast from where they stand.
        if (user.IsMelee)
        {
            InGameCharacter target = skill.Targets[0];
            Vector3 targetPos = target.transform.position;

            AzureSoundManager2D.PlaySFX("Dash");
            yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, true);
        }

        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        // A miss skips the skill particle and sound and plays the user's own attack sound instead,
        // looked up by BaseChar.ID.
        if (skill.IsHit[0])
        {
            particle.Play();
            AzureSoundManager2D.PlaySFX(skill.SkillName);
        }
        else
        {
            AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
        }

        battleAnim.PlayUnitAnimation(user, "cast2");        

        float staggerDuration = 0.6f;
        Coroutine stagger = null;

        for (int i = 0; i < skill.Targets.Length; i++)
        {
            if (skill.IsHit[i])
            {
                // The delay is awaited before each hit target, so the delays add up. With
                // shakeDelay 0.1 and three hit targets, the shakes fire 0.1, 0.2 and 0.3 seconds
                // after cast2 starts.
                if (shakeDelay > 0f)
                {
                    yield return new WaitForSeconds(shakeDelay);
                }

                battleAnim.ShakeCamera((int)shake.x, shake.y, shake.z);
                Coroutine stag = battleAnim.PlayStagger(skill.Targets[i], staggerDuration);
                battleAnim.PlayHitSound(skill.User);
                battleAnim.PlayGetHitSound(skill.Targets[i]);

                // The awaited coroutine is the last target's stagger if that target was hit, and
                // otherwise the latest evade. For IsHit [true, false, true] it is target 2's
                // stagger; for [true, true, false] it is target 2's evade.
                if (i == skill.Targets.Length - 1)
                {
                    stagger = stag;
                }
            }
            else
            {
                stagger = battleAnim.PlayEvade(skill.Targets[i]);
            }
        }

        yield return new WaitForSeconds(textDelay);
              
        battleAnim.ShowTexts(skill.Texts, skill.Targets);

        for (int i = 0; i < skill.Targets.Length; i++)
        {
            InGameCharacter target = skill.Targets[i];

            // When IsAilments is set, ailments show on every target, hit or not, while health
            // refreshes only on hits.
            if (skill.IsAilments)
            {
                target.ShowAilments();
            }

            if (skill.IsHit[i])
                target.UpdateHealth();

            target.UpdateAP();

            if (target.IsDead)
            {
                battleAnim.PlayDead(target);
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
            InGameCharacter target = skill.Targets[i];

            if (!target.IsDead)
            {
                target.PlayIdleAnimation();
            }
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");

        // Melee users walk back through PlayMoveBack, and the IsMoving wait below lets that walk
        // end before BackToBattlePosition; other users just go idle.
        if (user.IsMelee)
        {
            battleAnim.PlayMoveBack(user, true);
        }
        else
        {
            user.PlayAnimation("idle");
        }
       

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
