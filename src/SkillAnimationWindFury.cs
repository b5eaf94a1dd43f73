/*
 * Plays this skill's battle animation as one coroutine: it sets up highlights and blackout, dashes
 * the user to the first target, and splashes the first and, when present, second target with a
 * stagger or evade. It then shows each affected target's text, health and death or ailments, waits
 * for every effect to end, and returns the user. The inherited isPlaying flag is set for the whole
 * run so overlapping calls are ignored.
 */
using UnityEngine;
using System.Collections;

public class SkillAnimationWindFury : SkillAnimationModule {

	public ParticleSystem anchor;
	public ParticleSystem hitSplash1;
	public ParticleSystem hitSplash2;

	public override void Play()
	{
		// A call made while the coroutine is still running does nothing.
		if (!isPlaying) 
		{
			StartCoroutine(StartPlaying());
		}
	}

	IEnumerator StartPlaying()
	{
		isPlaying = true;
		var user = skill.User;
		var pos = skill.Targets[0].transform.position;
		// The effect is placed at the first target's height, centred on x, with z pulled to -50 so
		// it renders in front.
		pos.z = -50;
		pos.x = 0;
		transform.position = pos;
		Start ();
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);

		var targetPos = skill.Targets[0].transform.position;
		targetPos.x = 0;

		AzureSoundManager2D.PlaySFX("Dash");
		// Vector3.back lowers z by one, so the user stops just in front of the target.
		yield return battleAnim.MoveUnitTo(user, targetPos += Vector3.back);
		user.UpdateAP();
		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		AzureSoundManager2D.PlaySFX(skill.SkillName);
		bool secondTargetAvailable = skill.Targets.Length > 1;
		
		// Without a second target its splash is stopped and hidden so it cannot show.
		if (secondTargetAvailable) 
		{
			hitSplash2.gameObject.SetActive(true);
		}
		else
		{
			hitSplash2.Stop();
			hitSplash2.gameObject.SetActive(false);
		}
		
		anchor.Play();
		battleAnim.PlayUnitAnimation(user, "cast2");
		var staggerDuration = anchor.duration / 1f;
		Coroutine stagger = null;
		if (skill.IsHit[0]) 
		{
			var npos = skill.Targets[0].transform.position;
			npos.z -= 1;
			hitSplash1.transform.position = npos;
			hitSplash1.Play();
			stagger = battleAnim.PlayStagger(skill.Targets[0], staggerDuration);
			
			battleAnim.PlayHitSound(skill.User);
			battleAnim.PlayGetHitSound(skill.Targets[0]);
		} 
		else
		{
			stagger = battleAnim.PlayEvade(skill.Targets[0]);
		}

		if (secondTargetAvailable) 
		{
			yield return new WaitForSeconds(0.3f);
			if (skill.IsHit[1]) 
			{
				var npos = skill.Targets[1].transform.position;
				npos.z -= 1;
				hitSplash2.transform.position = npos;
				
				var delay = hitSplash2.startDelay;
				hitSplash2.Play();
				// Waiting for the splash's start delay less 0.1 seconds makes the stagger begin
				// just before the splash appears.
				yield return new WaitForSeconds(delay - 0.1f);
				battleAnim.PlayStagger(skill.Targets[1], staggerDuration);

				battleAnim.PlayHitSound(skill.User);
				battleAnim.PlayGetHitSound(skill.Targets[1]);
			} 
			else
			{
				stagger = battleAnim.PlayEvade(skill.Targets[1]);
			}
		}

		// The results appear at 40% of the anchor's duration; for a 2-second effect that is 0.8
		// seconds.
		yield return new WaitForSeconds(anchor.duration * 0.4f);

		for (int i=0; i<skill.Targets.Length; i++)
		{
			// Targets the skill did not affect get no text, health update, death or ailments.
			if (!skill.IsAffectedBySkill[i])
				continue;
			
			battleAnim.ShowTextWithIndex(skill.Texts[i], skill.Targets[i], i);
			var target = skill.Targets[i];
			
			if (skill.IsHit[i])
			{
				target.UpdateHealth();
			}
			if (target.IsDead)
			{
				battleAnim.PlayDead(target);
			} 
			else 
			{
				target.ShowAilments();
			}
		}
		
		while (anchor.isPlaying) yield return null;
		while (battleAnim.IsShowingText) yield return null;
		while (battleAnim.IsPlayingDead) yield return null;
		// This waits on the first target's stagger or evade, or on the second target's evade when
		// it missed.
		yield return stagger;

		for(int i=0; i<skill.Targets.Length; i++)
		{
			var target = skill.Targets[i];
			// Dead targets keep their death pose instead of going idle.
			if (!target.IsDead)
			{
				target.PlayIdleAnimation();
			}
		}
		yield return battleAnim.PlayUnitAnimation(user, "castoff");
		
		battleAnim.PlayMoveBack(user);
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false);
		while (user.IsMoving) yield return null;
		user.BackToBattlePosition();
		while (user.IsMoving) yield return null;
		
		battleAnim.UnHighlightUnits();
		isPlaying = false;
	}
}
