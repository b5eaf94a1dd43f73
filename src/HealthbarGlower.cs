/*
 * Loops a colour pulse on a sprite while enabled: each cycle replays the tweener over its Duration
 * and blends the start colour into the end colour, using a separate pair for enemies.
 */
using UnityEngine;
using System.Collections;

public class HealthbarGlower : MonoBehaviour
{
	public AzureTweener tweener;
	
	public Color startColor, endColor, startColorEnemy, endColorEnemy;
	
	public tk2dSprite sprite;
	
	private bool isGlowing;
	private bool isEnemy;
	
	private void Start()
	{
		// Start and OnEnable both fire on first activation; Glow sets isGlowing before its first
		// yield, so the second check skips it and only one loop runs.
		if(!isGlowing)
			StartCoroutine(Glow());
	}
	
	private void OnEnable()
	{
		if(!isGlowing)
			StartCoroutine(Glow());
	}
	
	private void OnDisable()
	{
		// Ends the loop; the next OnEnable starts a new Glow, which resets the tweener.
		isGlowing = false;
	}
	
	public void SetFlag(bool enemy)
	{
		isEnemy = enemy;
	}
	
	private IEnumerator Glow() 
	{
		isGlowing = true;
		float t = 0;
		float dur = 1f;
		while(isGlowing)
		{
			t = 0;
			dur = tweener.Duration;
			tweener.Reset();
			while(t < dur)
			{
				t += Time.deltaTime;
				if(t > dur)
					t = dur;				
				tweener.Interpolate(t);
				// isEnemy is read every frame, so SetFlag changes the colour mid-cycle.
				sprite.color = Color.Lerp(isEnemy ? startColorEnemy : startColor,
											isEnemy ? endColorEnemy : endColor,
											t / dur);
				yield return null;
			}
		}
		isGlowing = false;
	}
}
