/*
 * Animates one unit marching between two fortresses. It moves the start and end anchors to the
 * fortress positions at z -100, faces the sprite along the direction of travel, and fades the
 * sprite and the ruler-tinted flag in over 0.3 s. The tweener then carries it while fadeCurve sets
 * alpha from the tween's progress, and the sprite is hidden when the tween ends. MarchUnit returns
 * the Coroutine so a caller can yield until the march ends.
 */
using System.Collections;
using UnityEngine;

public class UnitMarchController : MonoBehaviour {
	public Transform start, end;
	public AzureTweener tweener;
	public tk2dSpriteAnimator flag;
	public SpriteRenderer sprite;
	public AnimationCurve fadeCurve;

	void Start() { }

	public Coroutine MarchUnit(int rulerID, Fortress from, Fortress to) {
		return StartCoroutine(March(rulerID, from, to));
	}

	IEnumerator March(int rulerID, Fortress from, Fortress to) {
		Vector3 startPos = from.transform.position;
		startPos.z = -100.0f;
		Vector3 endPos = to.transform.position;
		endPos.z = -100.0f;
		start.position = startPos;
		end.position = endPos;
		tweener.Reset();
		float alpha = 0.0f;
		Color flagColor = ZenvonixConstants.FLAG_TINT_COLOR[rulerID];
		Color spriteColor = sprite.color;
		spriteColor.a = alpha;
		flagColor.a = alpha;
		flag.Sprite.color = flagColor;
		sprite.color = spriteColor;
		sprite.gameObject.SetActive(true);
		AzureSoundManager2D.PlaySFX("UnitMarch");
		Vector3 scale = sprite.transform.localScale;
		Vector3 normal = (end.position - start.position).normalized;
		bool reversed = normal.x < 0.0f;
		// Abs first, so repeated marches set the facing from the direction alone: x is negative
		// when the destination lies to the left.
		scale.x = Mathf.Abs(scale.x) * (reversed ? -1 : 1);
		sprite.transform.localScale = scale;
		float t = 0.0f;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			float a = t / dur;
			spriteColor.a = a;
			flagColor.a = a;
			flag.Sprite.color = flagColor;
			sprite.color = spriteColor;
			yield return null;
		}
		tweener.Tween();
		while (tweener.IsTweening) {
			// Progress is the tweener's elapsed time over its duration, so fadeCurve is read as a
			// function of that ratio.
			float a = fadeCurve.Evaluate(tweener.CurrentT / tweener.Duration);
			flagColor.a = a;
			flag.Sprite.color = flagColor;
			spriteColor.a = a;
			sprite.color = spriteColor;
			yield return null;
		}
		sprite.gameObject.SetActive(false);
	}
}
