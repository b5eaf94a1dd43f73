using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Strikes each affected target with its own thunder particle, launched 0.2 seconds apart. Every
/// ShowThunder raises playCount on start and lowers it when done, and StartPlaying waits for it to
/// reach zero. Only then does the user finish casting and return. The effect object sits at the
/// center of the user's own side.
/// </summary>
public class SkillAnimationThunderStorm : SkillAnimationModule 
{
	/// <summary>
	/// Indexed by target position, so it needs an entry for every index of Targets.
	/// </summary>
	public ParticleSystem[] thunders;
	int playCount;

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

		Start ();

		Vector3 pos = user.isEnemy ? battleAnim.GetEnemyCenterPos() : battleAnim.GetPlayerCenterPos();
		transform.position = pos;
		
		battleAnim.HighlightUnits(skill.Targets);
		battleAnim.HighlightUnit(user);
		battleAnim.ShowTargetsHealthbar(skill.Targets);
		battleAnim.SetBlackout(true);
		battleAnim.ShowSkillName(skill.SkillName);

		user.UpdateAP();

		yield return battleAnim.PlayUnitAnimation(user, "cast1");
		battleAnim.PlayUnitAnimation(user, "cast2");

		for (int i = 0; i < skill.Targets.Length; i ++) 
		{
			if (!skill.IsAffectedBySkill[i]) continue;
			
			// The gap depends on the index, not on the order of strikes: if Targets[0] is skipped,
			// the first strike still waits 0.2 seconds.
			if (i != 0) yield return new WaitForSeconds(0.2f);
			AzureSoundManager2D.PlaySFX(skill.SkillName);
			StartCoroutine(ShowThunder(thunders[i], i));
		}
		
		while (playCount > 0) yield return new WaitForSeconds(0.1f);
		
		yield return battleAnim.PlayUnitAnimation(user, "castoff");
		user.PlayAnimation("idle");
		battleAnim.HideSkillName();
		yield return battleAnim.SetBlackout(false);
		user.BackToBattlePosition();
		while (user.IsMoving) yield return null;
		battleAnim.UnHighlightUnits();
		isPlaying = false;
	}

	IEnumerator ShowThunder(ParticleSystem thunder, int index)
	{
		// Raised before any yield, so the wait loop in StartPlaying cannot see zero while strikes
		// remain.
		playCount ++;
		var target = skill.Targets[index];
		var pos = target.transform.position;
		pos.z = -50;
		thunder.transform.position = pos;
		thunder.Play();
		battleAnim.ShakeCamera(10, 0.5f, 4);

		if (skill.IsHit[index]) 
		{
			// On a hit, health, sounds and text come 0.25 seconds after the bolt. The stagger
			// lasts 0.3 seconds less than the particle's duration, e.g. 0.7 for 1.0.
			yield return new WaitForSeconds(0.25f);
			target.UpdateHealth();
			battleAnim.PlayHitSound(skill.User);
			battleAnim.PlayGetHitSound(skill.Targets[index]);
			battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
			yield return battleAnim.PlayStagger(target, thunder.duration - 0.3f);
		}
		else 
		{
			// On a miss the text follows after 0.1 seconds and the target evades.
			yield return new WaitForSeconds(0.1f);
			battleAnim.ShowTextWithIndex(skill.Texts[index], skill.Targets[index], index);
			yield return battleAnim.PlayEvade(target);
		}

		if (target.IsDead) 
		{
			yield return battleAnim.PlayDead(target);
		}
		else 
		{
			target.ShowAilments();
		}

		if (!target.IsDead) 
		{
			target.PlayIdleAnimation();
		}
		
		while (battleAnim.IsShowingText) yield return null;
		playCount --;
	}
}
