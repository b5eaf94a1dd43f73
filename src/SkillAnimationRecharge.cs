/*
 * Plays a self-cast skill centered on the first target. It hides all health bars and casts, then
 * plays the particle. Shortly before the particle ends it shows health bars and texts for every
 * target. The user then returns to position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationRecharge : SkillAnimationModule 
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

		InGameCharacter user = skill.User;
		InGameCharacter target = skill.Targets[0];	
		
		Vector3 pos = target.transform.position;
		pos.z = -50;
		transform.position = pos;
		Start ();
		
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.HideAllHealthbar();
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);
		
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		particle.Play();
		AzureSoundManager2D.PlaySFX(skill.SkillName);
		battleAnim.PlayUnitAnimation(user, "cast2");
		// Texts appear 1.1 seconds before the particle's set duration ends, e.g. 1.9 seconds in
		// for a 3-second duration.
		yield return new WaitForSeconds(particle.duration - 1.1f);
		
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.ShowTexts(skill.Texts, skill.Targets);

		// AP is refreshed only after the texts are shown.
		user.UpdateAP();

		while (battleAnim.IsShowingText) yield return null;
		while (particle.isPlaying) yield return null;
	
		yield return battleAnim.PlayUnitAnimation(user, "castoff");
		user.PlayAnimation("idle");
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false);
		user.BackToBattlePosition();
		while (user.IsMoving) yield return null;
		battleAnim.UnHighlightUnits();
		isPlaying = false;
	}
}
