/*
 * Plays an arrow shot at the first target. Impact and poison effects are enabled only on a hit,
 * and the arrow particle is rotated from caster toward target while a position tweener carries it
 * across. Near the impact the target staggers or evades, then texts, health and death or ailments
 * follow. The target ends stunned or idle before the caster's cast-off and return.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationPoisonArrow : SkillAnimationModule {

    public ParticleSystem particle;
    public ParticleSystem arrow;
    public ParticleSystem impact;
    public ParticleSystem poison;
    public AzurePositionTweener arrowTweener;

    public ParticleSystem charge;

    public override void Play() {
        if (!isPlaying) StartCoroutine(StartPlaying());
    }

    IEnumerator StartPlaying() {
        isPlaying = true;
        var user = skill.User;
        var target = skill.Targets[0];

        Vector3 pos = target.transform.position;
        pos.z = -50f;
        transform.position = pos;

        Start();

        bool isHit = skill.IsHit[0];

        impact.gameObject.SetActive(isHit);
        poison.gameObject.SetActive(isHit);

        battleAnim.HighlightUnits(skill.Targets);
        battleAnim.HighlightUnit(user);
        battleAnim.ShowTargetsHealthbar(skill.Targets);
        battleAnim.SetBlackout(true, 0.25f);
        battleAnim.ShowSkillName(skill.SkillName);
        user.UpdateAP();

        yield return battleAnim.PlayUnitAnimation(user, "cast1");

        AzureSoundManager2D.PlaySFX(skill.SkillName);

        Vector3 delta = target.transform.position - user.transform.position;
        delta.Normalize();
        // The angle is measured against the caster's facing, left for enemies and right for
        // players, and negated when the target is higher. A player shooting level to the right
        // gets 0, then 225 + 0 = 225 degrees. For a target up and to the right at 45 degrees the
        // player gets -45, then 180. An enemy shooting level to the left gets 45 - 0 = 45.
        float angle = Vector3.Angle(user.isEnemy ? Vector3.left : Vector3.right, delta);
        angle = delta.y > 0f ? -angle : angle;
        angle = user.isEnemy ? 45f - angle : 225f + angle;
        arrow.startRotation = Mathf.Deg2Rad * angle;

        arrowTweener.startPosition.position = user.transform.position;
        arrowTweener.targetPosition.position = target.transform.position;
        arrowTweener.Reset();
        arrowTweener.Tween();

        particle.Play();
        battleAnim.PlayUnitAnimation(user, "cast2");

        // Reactions begin 0.1s before the impact's start delay and the texts follow after the 0.1s
        // wait below. With a delay of 0.8s they fall at 0.7s and 0.8s.
        yield return new WaitForSeconds(impact.startDelay - 0.1f);

        float staggerDuration = impact.duration;

        Coroutine stagger = null;
        if (isHit) {
            battleAnim.ShakeCamera(10, 0.2f, 7f);
            stagger = battleAnim.PlayStagger(skill.Targets[0], staggerDuration);
            battleAnim.PlayHitSound(skill.User);
            battleAnim.PlayGetHitSound(skill.Targets[0]);

            Vector3 chargePos = target.transform.position;
            chargePos.z = -50f;
            charge.transform.position = chargePos;
            charge.Play();
        }
        else stagger = battleAnim.PlayEvade(skill.Targets[0]);

        yield return new WaitForSeconds(0.1f);

        battleAnim.ShowTexts(skill.Texts, skill.Targets);
        if (isHit) target.UpdateHealth();
        if (target.IsDead) battleAnim.PlayDead(target);
        else target.ShowAilments();

        while(battleAnim.IsShowingText) yield return null;
        while(battleAnim.IsPlayingDead) yield return null;
        while(particle.isPlaying) yield return null;

        yield return stagger;

        if (!target.IsDead) target.PlayAnimation(target.IsStunned ? "stun" : "idle");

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
