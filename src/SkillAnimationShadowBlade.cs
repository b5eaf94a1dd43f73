using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays a dash strike on the first target. The user moves beside it and casts. On a hit the
/// particle plays with two camera shakes, and on a miss the target evades. Texts, health and death
/// follow, then the user returns. Only IsHit[0] decides the outcome.
/// </summary>
public class SkillAnimationShadowBlade : SkillAnimationModule 
{
	public ParticleSystem particle;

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
		
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);
		
		Vector3 targetPos = target.transform.position;
		// The effect object is placed exactly at the target, depth included.
		transform.position = targetPos;
		AzureSoundManager2D.PlaySFX("Dash");
		yield return battleAnim.MoveUnitTo(user, targetPos + Vector3.back, true);
		user.UpdateAP();
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		Coroutine shake = null;
		
		if (skill.IsHit[0]) 
		{
			particle.Play();
			AzureSoundManager2D.PlaySFX(skill.SkillName);
			shake = battleAnim.ShakeCamera(8, 0.4f, 3);
		}
		else 
		{
			// On a miss the user's own attack sound replaces the skill sound.
			AzureSoundManager2D.PlaySFX(ZenvonixSounds.UnitAttackSFX[user.BaseChar.ID]);
		}
	
		battleAnim.PlayUnitAnimation(user, "cast2");
		Coroutine stagger = null;

		if (skill.IsHit[0]) 
		{
			stagger = battleAnim.PlayStagger(target, 0.7f);
			battleAnim.PlayHitSound(skill.User);
			battleAnim.PlayGetHitSound(target);

			// The second, stronger shake starts only after the first one ends.
			yield return shake;
			battleAnim.ShakeCamera(10, 0.3f, 7);
			yield return new WaitForSeconds(0.5f);
		}
		else 
		{
			stagger = battleAnim.PlayEvade(target);
			yield return new WaitForSeconds(0.3f);
		}

		battleAnim.ShowTexts(skill.Texts, skill.Targets);

		if (skill.IsHit[0]) 
		{
			target.UpdateHealth();
		}

		if (target.IsDead) 
		{
			// Death is not awaited here; IsPlayingDead is polled below instead.
			battleAnim.PlayDead(target);
		}
		
		while (particle.isPlaying) yield return null;
		while (battleAnim.IsShowingText) yield return null;
		while (battleAnim.IsPlayingDead) yield return null;

		// Yields the stagger or evade coroutine so it has finished before the target goes idle.
		yield return stagger;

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
