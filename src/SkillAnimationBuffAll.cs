/*
 * Plays a buff skill on every affected target. StartPlaying runs the cast sequence on the user,
 * then starts one ShowBuff coroutine per affected target at 0.2-second intervals. The coroutines
 * share the playCount counter, and StartPlaying waits until it falls back to zero before the
 * castoff, the blackout fade and the unhighlight. isPlaying stays true for the whole sequence, so
 * Play ignores calls made while it runs.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationBuffAll : SkillAnimationModule
{
    public string SoundName;
    public ParticleSystem[] buffs;

    int playCount;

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

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        AzureSoundManager2D.PlaySFX("Cast");

        battleAnim.PlayUnitAnimation(user, "cast2");

        yield return new WaitForSeconds(0.2f);

        // Targets, IsAffectedBySkill, Texts and buffs are all read with the same index, so buffs
        // needs at least as many entries as Targets. With three affected targets, the buffs start
        // 0, 0.2 and 0.4 seconds after this loop begins.
        for (int i = 0; i < skill.Targets.Length; i++)
        {
            if (!skill.IsAffectedBySkill[i])
                continue;

            AzureSoundManager2D.PlaySFX(SoundName);
            
            StartCoroutine(ShowBuff(buffs[i], i));

            yield return new WaitForSeconds(0.2f);
        }

        while (playCount > 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");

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

    IEnumerator ShowBuff(ParticleSystem buff, int index)
    {
        // StartCoroutine runs this body up to its first yield at once, so the count rises before
        // StartPlaying reaches its playCount wait.
        playCount++;

        InGameCharacter target = skill.Targets[index];
        Vector3 pos = target.transform.position;
        pos.z = -50f;
        buff.transform.position = pos;

        buff.Play();

        yield return new WaitForSeconds(1.2f);

        battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);

        AzureSoundManager2D.PlaySFX("StatsUp");

        while (battleAnim.IsShowingText)
        {
            yield return null;
        }

        while (buff.isPlaying)
        {
            yield return null;
        }

        playCount--;
    }
}
