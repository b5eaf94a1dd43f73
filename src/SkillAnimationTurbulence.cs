using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays a blast that hits up to two targets. The user dashes next to the first target, optionally
/// centered on x or on the targets' mean y. It then casts and fires the main particle, with an
/// optional camera shake. HitAnimation runs on each target: the first in the background, and the
/// second secondDelay later and awaited, but only if a second target exists and
/// IsAffectedBySkill[1] is set. Once texts, deaths and the particle end, targets return to stun or
/// idle, the hit particles are disabled and the user returns.
/// </summary>
public class SkillAnimationTurbulence : SkillAnimationModule 
{
	public ParticleSystem particle;
	public ParticleSystem hitBig1;
	public ParticleSystem hitBig2;
	public float firstDelay;
	public float secondDelay = 0.1f;
	public float textDelay1 = 0.5f;
	public float textDelay2 = 0.5f;
	public bool immediate = true;
	public bool shakeOnBlast = true;
	public bool moveToCenterX;
	public bool moveToCenterY;
	public bool shakeOnHit;
	/// <summary>
	/// Packs the per-hit ShakeCamera arguments, with x cast to int.
	/// </summary>
	public Vector3 shakeHit = new Vector3(20, 0.1f, 7);
	public string hitSound;

	public override void Play ()
	{
		if (!isPlaying) {
			StartCoroutine(StartPlaying());
		}
	}
	
	IEnumerator StartPlaying()
	{	
		isPlaying = true;
		Start ();
		InGameCharacter user = skill.User;
		InGameCharacter target1 = skill.Targets[0];
		// A missing second target leaves target2 null and skips the second hit.
		InGameCharacter target2 = skill.Targets.Length > 1 ? skill.Targets[1] : null;

		Vector3 pos = target1.transform.position;
		pos.z = -50;
		if (moveToCenterX) {
			pos.x = 0;
		}
		transform.position = pos;
		
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);

		Vector3 targetPos = target1.transform.position;
		if (moveToCenterX) {
			targetPos.x = 0;
		}
		// For example, targets at y 3 and 1 make the user stop at y 2.
		if (moveToCenterY) {
			float yAvg = 0;
			int count = 0;
			for (int i = 0; i < skill.Targets.Length; i++) {
				InGameCharacter cha = skill.Targets[i];
				yAvg += cha.transform.position.y;
				count ++;
			}
			if (count > 0) {
				yAvg /= count;
			}
			targetPos.y = yAvg;
		}

		AzureSoundManager2D.PlaySFX("Dash");
		// Passes false only when centering on x.
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, moveToCenterX ? false : true);
		user.UpdateAP();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		// If immediate is false, cast2 completes before the blast; otherwise it plays alongside
		// the blast and is not awaited.
		if (!immediate) {
			yield return battleAnim.PlayUnitAnimation(user, "cast2");
		}
		particle.Play();
		if (shakeOnBlast) {
			battleAnim.ShakeCamera(10, 0.2f, 7);
		}
		AzureSoundManager2D.PlaySFX(skill.SkillName);
		if (immediate) {
			battleAnim.PlayUnitAnimation(user, "cast2");
		}
		yield return new WaitForSeconds(firstDelay);

		// Kept so the first hit can be awaited after the second one.
		Coroutine stagger = StartCoroutine(HitAnimation(target1, 0, hitBig1, textDelay1));

		if (target2 != null && skill.IsAffectedBySkill[1])
		{
			yield return new WaitForSeconds (secondDelay);
			yield return StartCoroutine(HitAnimation(target2, 1, hitBig2, textDelay2));
		}

		while (battleAnim.IsShowingText) yield return null;
		while (battleAnim.IsPlayingDead) yield return null;
		while (particle.isPlaying) yield return null;

		yield return stagger;

		// Survivors return to the stun pose if stunned, and to idle otherwise.
		if (!target1.IsDead) target1.PlayAnimation(target1.IsStunned ? "stun" : "idle");
		if (target2 != null && !target2.IsDead) target2.PlayAnimation(target2.IsStunned ? "stun" : "idle");

		yield return battleAnim.PlayUnitAnimation(user, "castoff");
		battleAnim.PlayMoveBack(user, true);
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false);
		while (user.IsMoving) yield return null;
		user.BackToBattlePosition();
		while (user.IsMoving) yield return null;
		battleAnim.UnHighlightUnits();
		// HitAnimation activates these, so they are hidden again for the next run.
		hitBig1.gameObject.SetActive(false);
		hitBig2.gameObject.SetActive(false);
		isPlaying = false;
	}

	IEnumerator HitAnimation(InGameCharacter target, int index, ParticleSystem particle, float textDelay)
	{
		Coroutine stagger = null;

		// index picks the entries in IsHit and Texts, so both need at least index + 1 entries.
		bool hit = skill.IsHit[index];
 
		if (hit) 
		{
			if (shakeOnHit) {
				battleAnim.ShakeCamera((int)shakeHit.x, shakeHit.y, shakeHit.z);
			}
			stagger = battleAnim.PlayStagger(target);
			battleAnim.PlayHitSound(skill.User);
			// A set hitSound plays in place of the target's own get-hit sound.
			if (hitSound != string.Empty) {
				AzureSoundManager2D.PlaySFX(hitSound);
			}
			else {
				battleAnim.PlayGetHitSound(target);
			}
			Vector3 position = target.transform.position;
			position.z = -50;
			particle.transform.position = position;
			particle.gameObject.SetActive(true);
			particle.Play();
		}
		else 
		{
			stagger = battleAnim.PlayEvade(target);
		}

		yield return new WaitForSeconds(textDelay);
		battleAnim.ShowTextWithIndex(skill.Texts[index], target, index, true);

		if (hit) 
		{
			target.UpdateHealth();
			// A hit refreshes the target's AP as well as its health and ailments.
			target.UpdateAP();
			target.ShowAilments();
		}

		if (target.IsDead) 
		{
			// Awaiting the death keeps this coroutine, and any wait on it, running until the death
			// has played out.
			yield return battleAnim.PlayDead(target);
		}

		yield return stagger;
	}
}
