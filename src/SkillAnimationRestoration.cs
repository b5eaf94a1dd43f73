/*
 * Plays a healing skill centered on the first target. The user casts while the particle and a
 * fixed sound play. After 0.8 seconds texts are shown for all targets and the first target's
 * health is refreshed, then the user returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationRestoration : SkillAnimationModule 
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
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);
		// AP is refreshed before casting begins.
		user.UpdateAP();
		
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		particle.Play();
		AzureSoundManager2D.PlaySFX("Restoration");
		battleAnim.PlayUnitAnimation(user, "cast2");
		yield return new WaitForSeconds(0.8f);
		
		battleAnim.ShowTexts(skill.Texts, skill.Targets);

		// Only Targets[0] gets its health refreshed, even though every target receives a text.
		target.UpdateHealth();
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
