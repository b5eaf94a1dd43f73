/*
 * Repeatedly glows a sprite: each cycle resets the tweener, steps it over its duration and blends
 * the sprite color from startColor to endColor, then snaps back. The isGlowing flag keeps Start
 * and OnEnable from starting a second loop, and OnDisable clears it to end the loop.
 */
using System.Collections;
using UnityEngine;

public class DungeonGameOverButtonGlower : MonoBehaviour
{
	public AzureTweener tweener;
	public Color startColor;
	public Color endColor;
	public UISprite sprite;
	
	private bool isGlowing;

    void Start()
    {
        if(!this.isGlowing)
        {
            StartCoroutine(Glow());
        }
    }


    void OnEnable()
    {
        if (!this.isGlowing)
        {
            StartCoroutine(Glow());
        }
    }

    void OnDisable()
    {
        this.isGlowing = false;
    }



	private IEnumerator Glow()
	{
		this.isGlowing = true;
		float t = 0f;
		float dur = 1f;
		while (this.isGlowing)
		{
			t = 0f;
			dur = this.tweener.Duration;
			this.tweener.Reset();
			while (t < dur)
			{
				t += Time.deltaTime;
				if (t > dur)
				{
					t = dur;
				}
				this.tweener.Interpolate(t);
				this.sprite.color = Color.Lerp(this.startColor, this.endColor, t / dur);
				yield return null;
			}
		}
		this.isGlowing = false;
		yield break;
	}
}
