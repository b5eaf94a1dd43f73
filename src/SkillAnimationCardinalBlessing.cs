/*
 * Plays a group heal. The module moves to the centre of the user's side, the ray effect plays
 * during the cast, and one ShowHeal coroutine starts per affected target, 0.1 seconds apart. Each
 * ShowHeal moves its own heal effect onto its target and shows the text 0.7 seconds later. It then
 * refreshes health, calls CureAll and waits for the text and the effect to end. The shared
 * playCount counter keeps StartPlaying from finishing the cast before every heal is done.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationCardinalBlessing : SkillAnimationModule
{
    public ParticleSystem ray;
    public ParticleSystem[] heals;

    int playCount;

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

        // An enemy user takes the enemy-side centre, and any other user takes the player-side
        // centre.
        Vector3 pos = user.isEnemy ? battleAnim.GetEnemyCenterPos() : battleAnim.GetPlayerCenterPos();

        transform.position = pos;

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);

        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");        

        ray.Play();

        AzureSoundManager2D.PlaySFX(skill.SkillName);

        battleAnim.PlayUnitAnimation(user, "cast2");

        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < skill.Targets.Length; i++)
        {
            if (!skill.IsAffectedBySkill[i])
                continue;

            // heals is indexed by target position, so it needs at least Targets.Length entries.
            // Targets that are not affected are skipped with no delay.
            StartCoroutine(ShowHeal(heals[i], i));

            yield return new WaitForSeconds(0.1f);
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

    IEnumerator ShowHeal(ParticleSystem heal, int index)
    {
        playCount++;

        InGameCharacter target = skill.Targets[index];
        Vector3 pos = target.transform.position;
        pos.z = -50f;
        heal.transform.position = pos;
        heal.Play();

        AzureSoundManager2D.PlaySFX("Heal");
        yield return new WaitForSeconds(0.7f);

        battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
        // Health and cures are applied only after the 0.7-second wait, so they change together
        // with the text rather than when the effect starts.
        target.UpdateHealth();
        target.CureAll();

        while (battleAnim.IsShowingText)
        {
            yield return null;
        }

        while (heal.isPlaying)
        {
            yield return null;
        }

        playCount--;
    }
}
