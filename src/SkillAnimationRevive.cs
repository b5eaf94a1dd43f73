/*
 * Revives every unit in the six battle positions. The effect is aligned on x with camPos and a ray
 * is played. One ShowHeal is then started per slot, 0.1 seconds apart, and the run waits until all
 * have ended. It finds BattleAnimationController itself and returns its coroutine so callers can
 * wait on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillAnimationRevive : MonoBehaviour
{
	public ParticleSystem ray;
	public ParticleSystem[] heals;
	/// <summary>
	/// Counts ShowHeal coroutines still running; StartPlaying polls it every 0.1 seconds.
	/// </summary>
	int playCount;
	public BattlePosition[] positions;
	public Transform camPos;
	BattleAnimationController battleAnim;
	bool isPlaying;

	public Coroutine Play()
	{
		if (!isPlaying) {
			return StartCoroutine(StartPlaying());
		}
		// Null is returned when a run is already in progress.
		return null;
	}
	
	IEnumerator StartPlaying()
	{	
		isPlaying = true;
		
		if (battleAnim == null) {
			battleAnim = FindObjectOfType<BattleAnimationController>();
		}

		var pos = transform.position;
		pos.x = camPos.position.x;
		transform.position = pos;

		InGameCharacter[] targets = new InGameCharacter[6];
		for (int i = 0; i < positions.Length; i++) 
		{			
			targets[i] = positions[i].Character;
		}

		battleAnim.HighlightUnits(targets);
		battleAnim.ShowTargetsHealthbar(targets);
		battleAnim.SetBlackout(true);

		ray.Play();
		AzureSoundManager2D.PlaySFX("Cardinal Blessing");
		
		yield return new WaitForSeconds(0.2f);

		// All six slots go to ShowHeal, which reads each target's transform, so positions and
		// heals need six entries and each position needs a character.
		for (int i = 0; i < targets.Length; i++) 
		{
			StartCoroutine(ShowHeal(targets[i], heals[i], i));
			yield return new WaitForSeconds(0.1f);
		}
		
		while (playCount > 0) yield return new WaitForSeconds(0.1f);
		
		yield return battleAnim.SetBlackout(false);
		
		battleAnim.UnHighlightUnits();
		isPlaying = false;
	}

	IEnumerator ShowHeal(InGameCharacter target, ParticleSystem heal, int index)
	{
		// The count is raised before the first yield, so it is already up when StartPlaying
		// resumes.
		playCount ++;
		var pos = target.transform.position;
		pos.z = -50;
		heal.transform.position = pos;
		heal.Play();
		AzureSoundManager2D.PlaySFX("Heal");
		yield return new WaitForSeconds(0.7f);
		// After 0.7 seconds the unit is shown as revived, reactivated, revived, healed and cured.
		battleAnim.ShowTextWithIndex("Revived", target, index);
		target.gameObject.SetActive(true);
		target.Revive();
		target.UpdateHealth();
		target.CureAll();
		while (battleAnim.IsShowingText) yield return null;
		while (heal.isPlaying) yield return null;
		playCount --;
	}
}
