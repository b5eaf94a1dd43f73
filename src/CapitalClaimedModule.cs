/*
 * On CapitalClaimed, places the explosion and reward particles at the fortress, offset by -100 on
 * z, and plays the explosion with its sound. For the player only, it waits for the explosion to
 * finish and then plays the reward effect and sound. Each particle is switched on just for its run
 * and switched off when it stops.
 */
using UnityEngine;
using System.Collections;

public class CapitalClaimedModule : MonoBehaviour {
	public ParticleSystem explosion;
	public ParticleSystem reward;
	
	private void Start() {
		WorldController.Instance.CapitalClaimed += HandleCapitalClaimed;
	}
	
	private void OnDestroy() {
		WorldController.Instance.CapitalClaimed -= HandleCapitalClaimed;
	}
	
	private void HandleCapitalClaimed(Fortress fort, bool isPlayer) {
		explosion.transform.position = fort.transform.position + new Vector3(0, 0, -100);
		reward.transform.position = explosion.transform.position;
		
		StartCoroutine(Show(isPlayer));
	}
	
	private IEnumerator Show(bool isPlayer) {
		Coroutine explode = StartCoroutine(PlayAndDisable(explosion));
		AzureSoundManager2D.PlaySFX("MeteorCrash");
		
		if (isPlayer) {
			// Yielding the Coroutine waits until PlayAndDisable has seen the explosion stop and
			// disabled it.
			yield return explode;
			
			StartCoroutine(PlayAndDisable(reward));
			AzureSoundManager2D.PlaySFX("SFX_ResourceGet");
		}
	}
	
	/// <summary>
	/// Activates and plays the particle, polls isPlaying each frame, then deactivates it.
	/// </summary>
	private IEnumerator PlayAndDisable(ParticleSystem particle) {
		particle.gameObject.SetActive(true);
		particle.Play();
		while (particle.isPlaying) {
			yield return null;
		}
		particle.gameObject.SetActive(false);
	}
}
