/*
 * Plays a one-shot pickup effect. Show moves this object to a world position, sets the sprite and
 * fades it in over 0.2 seconds. It then plays the pickup sound and tween, waits half the tween's
 * duration, fades out over 0.5 seconds and deactivates the object. IsAnimating stays true for the
 * whole sequence, and Show returns the Coroutine so callers can yield on it.
 */
using System.Collections;
using UnityEngine;

public class LootAnimation : MonoBehaviour
{
	public AzureTweener tweener;

	public SpriteRenderer sprite;

	private Color startCol = new Color (1f, 1f, 1f, 0f);

	private Color endCol = new Color (1f, 1f, 1f, 1f);

	private bool isAnimating;

	public bool IsAnimating {
		get {
			return this.isAnimating;
		}
	}

	private void Start ()
	{
	}

	public Coroutine Show (Sprite spr, Vector3 pos)
	{
		base.gameObject.SetActive (true);
		return base.StartCoroutine (this.Animate (spr, pos));
	}

	private IEnumerator TweenColor (Color start, Color end, float dur)
	{
		this.sprite.color = start;
		float t = 0f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			// t is clamped to dur so the last frame lands exactly on end. For example, dur 0.2
			// with 0.15-second frames gives factors 0.75 and then 1.0.
			this.sprite.color = Color.Lerp (start, end, t / dur);
			yield return null;
		}
		yield break;
	}

	private IEnumerator Animate (Sprite spr, Vector3 pos)
	{
		this.isAnimating = true;
		base.transform.position = pos;
		this.tweener.Reset ();
		this.sprite.sprite = spr;
		this.sprite.gameObject.SetActive (true);
		yield return base.StartCoroutine (this.TweenColor (this.startCol, this.endCol, 0.2f));
		AzureSoundManager2D.PlaySFX ("SFX_ResourceGet");
		this.tweener.Tween ();
		yield return new WaitForSeconds (this.tweener.duration * 0.5f);
		yield return base.StartCoroutine (this.TweenColor (this.endCol, this.startCol, 0.5f));
		this.isAnimating = false;
		base.gameObject.SetActive (false);
		yield break;
	}
}
