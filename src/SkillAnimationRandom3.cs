/*
 * Plays a melee skill that strikes up to two targets in turn. StartPlaying moves the user next to
 * the first target, or optionally to the center, then plays the cast animations and the main
 * particle. It then runs HitAnimation once per target: the first runs in the background and the
 * second is awaited. When texts, deaths and the particle have finished, targets go back to idle or
 * stun and the user walks back. isPlaying is set on entry and cleared at the very end, so Play
 * cannot start a second run in the meantime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationRandom3 : SkillAnimationModule 
{
	public ParticleSystem particle;
	public ParticleSystem hitBig1;
	public ParticleSystem hitBig2;
	public float firstDelay;
	public float secondDelay = 0.1f;
	public float textDelay1 = 0.5f;
	public float textDelay2 = 0.5f;
	public bool immediate = true;
	public bool moveToCenterX;
	public bool moveToCenterY;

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
		// Targets must hold at least one character; a second one is optional and drives the second
		// hit.
		InGameCharacter target1 = skill.Targets[0];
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
		// With moveToCenterY the user stops at the mean y of all targets, e.g. targets at y 2 and
		// -4 give -1.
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
		// The third argument is false only when moving to the horizontal center.
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, moveToCenterX ? false : true);
		user.UpdateAP();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		// When immediate is false, cast2 finishes before the particle starts; otherwise cast2
		// starts alongside the particle and is not awaited.
		if (!immediate) {
			yield return battleAnim.PlayUnitAnimation(user, "cast2");
		}
		particle.Play();
		AzureSoundManager2D.PlaySFX(skill.SkillName);
		if (immediate) {
			battleAnim.PlayUnitAnimation(user, "cast2");
		}
		yield return new WaitForSeconds(firstDelay);

		// The first hit runs in the background, so the second can start secondDelay seconds later
		// and overlap it.
		Coroutine stagger = StartCoroutine(HitAnimation(target1, 0, hitBig1, textDelay1));

		if (target2 != null)
		{
			yield return new WaitForSeconds (secondDelay);
			yield return StartCoroutine(HitAnimation(target2, 1, hitBig2, textDelay2));
		}

		while (battleAnim.IsShowingText) yield return null;
		while (battleAnim.IsPlayingDead) yield return null;
		while (particle.isPlaying) yield return null;

		// Yielding the first hit's coroutine makes sure it has finished before the target
		// animations are reset.
		yield return stagger;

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
		// HitAnimation activates these hit particles, so they are switched off here for the next
		// run.
		hitBig1.gameObject.SetActive(false);
		hitBig2.gameObject.SetActive(false);
		isPlaying = false;
	}

	IEnumerator HitAnimation(InGameCharacter target, int index, ParticleSystem particle, float textDelay)
	{
		Coroutine stagger = null;

		// index selects the matching entries in IsHit and Texts, so both need at least index + 1
		// entries.
		bool hit = skill.IsHit[index];

		if (hit) 
		{
			stagger = battleAnim.PlayStagger(target);
			battleAnim.PlayHitSound(skill.User);
			battleAnim.PlayGetHitSound(target);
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

		// The damage text appears textDelay seconds after impact, and health and ailments are
		// refreshed right after it, on a hit only.
		yield return new WaitForSeconds(textDelay);
		battleAnim.ShowTextWithIndex(skill.Texts[index], target, index, true);

		if (hit) 
		{
			target.UpdateHealth();
			target.ShowAilments();
		}

		if (target.IsDead) 
		{
			yield return battleAnim.PlayDead(target);
		}

		yield return stagger;
	}
}
