/*
 * Plays a dash slash on the first target with tunable timing. The user dashes in and casts. On a
 * hit, cast2 finishes first, then the particle and sound play. After delay the target staggers and
 * the camera shakes, and texts follow after textDelay. On a miss the target evades while cast2 is
 * still running. Death or ailments follow before the user returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationSwordRush : SkillAnimationModule 
{
	public ParticleSystem particle;
	public float delay;
	public float textDelay = 0.3f;
	/// <summary>
	/// Packs the ShakeCamera arguments: x is cast to int for the first one, and y and z are passed
	/// as given.
	/// </summary>
	public Vector3 shake = new Vector3(11, 0.3f, 7f);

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
		InGameCharacter target = skill.Targets[0];

		Vector3 pos = target.transform.position;
		pos.z = -50;
		transform.position = pos;
		
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);

		Vector3 targetPos = target.transform.position;
		AzureSoundManager2D.PlaySFX("Dash");
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, true);
		user.UpdateAP();
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		// Started but not awaited here, so on a miss the evade plays alongside it.
		Coroutine attack = battleAnim.PlayUnitAnimation(user, "cast2");
		Coroutine stagger = null;

		if (skill.IsHit[0]) 
		{
			yield return attack;
			AzureSoundManager2D.PlaySFX(skill.SkillName);
			particle.Play();
			yield return new WaitForSeconds(delay);
			stagger = battleAnim.PlayStagger(target, 0.7f);
			battleAnim.ShakeCamera((int)shake.x, shake.y, shake.z);
			battleAnim.PlayHitSound(skill.User);
			battleAnim.PlayGetHitSound(target);
			yield return new WaitForSeconds(textDelay);
		}
		else 
		{
			stagger = battleAnim.PlayEvade(target);
		}

		battleAnim.ShowTexts(skill.Texts, skill.Targets);

		if (skill.IsHit[0]) 
		{
			target.UpdateHealth();
		}

		if (target.IsDead) 
		{
			battleAnim.PlayDead(target);
		}
		else 
		{
			// Ailments are shown only for a target that survives.
			target.ShowAilments();
		}
		
		while (battleAnim.IsShowingText) yield return null;
		while (battleAnim.IsPlayingDead) yield return null;
		while (particle.isPlaying) yield return null;
		while (target.IsMoving) yield return null;

		yield return stagger;

		if (attack != null) 
		{
			// Makes sure cast2 has ended on the miss path, where it was never awaited.
			yield return attack;
		}

		if (!target.IsDead) 
		{
			target.PlayIdleAnimation();
		}
		yield return battleAnim.PlayUnitAnimation(user, "castoff");
		battleAnim.PlayMoveBack(user, true);
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false);
		while (user.IsMoving) yield return null;
		user.BackToBattlePosition();
		while (user.IsMoving) yield return null;
		battleAnim.UnHighlightUnits();
		isPlaying = false;
	}
}
