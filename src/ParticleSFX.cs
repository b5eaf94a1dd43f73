using System.Collections;

using UnityEngine;

public class ParticleSFX : MonoBehaviour
{
    private System.Collections.IEnumerator PlaySound()
    {
        isPlayingSound = true;

        // Spaces sounds to match the emission, e.g. duration 2 s at rate 10 gives 0.2 s gaps and
        // count 20.
        float interval = particleSystem.duration / particleSystem.emissionRate;
        int count = (int)(particleSystem.emissionRate * particleSystem.duration);

        // Plays count - 2 sounds, so with count 2 or less none play and the coroutine ends at
        // once.
        for (int i = 0; i < count - 2; i++)
        {
            AzureSoundManager2D.PlaySFX(SFXName);
            yield return new WaitForSeconds(interval);
        }
        
        isPlayingSound = false;
    }
    
    private void OnDisable()
    {
        // Make sure isPlayingSound is false for when the gameObject is reactivated           
        isPlayingSound = false;
    }

    private bool isPlayingSound;

    public string SFXName;

    /// <summary>
    /// The isPlayingSound flag stops a second coroutine from starting each frame while one is
    /// running.
    /// </summary>
    private void Update()
    {
        // To make sure SFX is only played when isPlaying
        // (see coroutine PlaySound() above)
        if (particleSystem.isPlaying && !isPlayingSound)
        {
            StartCoroutine(PlaySound());
        }
    }
}
