/*
 * Plays a group heal: after the caster's cast animation a ray plays at the centre of the caster's
 * own side, then each affected target gets a heal particle in turn, where its health and AP
 * refresh and its ailments are cured. StartPlaying starts one ShowHeal per affected target, and
 * the playCount those coroutines raise and lower tells it when all heals are done.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationDylanBlessing : SkillAnimationModule {

    public ParticleSystem ray;
    public ParticleSystem[] heals;

    private int playCount;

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

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        ray.Play();

        AzureSoundManager2D.PlaySFX(skill.SkillName);
        battleAnim.PlayUnitAnimation(user, "cast2");
    
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < skill.Targets.Length; i++) {
            if (!skill.IsAffectedBySkill[i]) continue;
            // heals is indexed by target slot, so it needs an entry for each index of Targets.
            // ShowHeal raises playCount before its first yield, so the wait loop below already
            // sees it.
            StartCoroutine(ShowHeal(heals[i], i));
            yield return new WaitForSeconds(0.1f);
        }

        while(playCount > 0) {
            yield return new WaitForSeconds(0.1f);
        }

        yield return battleAnim.PlayUnitAnimation(user, "castoff");
        user.PlayAnimation("idle");

        battleAnim.HideSkillName();
        yield return battleAnim.SetBlackout(false, 0.25f);
        user.BackToBattlePosition();
        while(user.IsMoving) yield return null;
        battleAnim.UnHighlightUnits();

        isPlaying = false;
    }

    IEnumerator ShowHeal(ParticleSystem heal, int index) {
        playCount++;
        var target = skill.Targets[index];
        Vector3 pos = target.transform.position;
        pos.z = -50f;
        heal.transform.position = pos;
        heal.Play();
        AzureSoundManager2D.PlaySFX("Heal");

        // Heals start 0.1s apart, so with three affected targets their numbers appear 0.7s after
        // each start, also 0.1s apart.
        yield return new WaitForSeconds(0.7f);

        battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
        target.UpdateHealth();
        target.UpdateAP();
        target.CureAll();

        while(battleAnim.IsShowingText) yield return null;
        while(heal.isPlaying) yield return null;
        playCount--;
    }
}
