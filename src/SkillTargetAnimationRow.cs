/*
 * Animates the target arrows for a row skill, with one arrow set for the upper row and one for the
 * lower, each shown only while its row has a living character. Play loops while isShowing: it
 * lights the upper arrows one after another at 0.3 s each, holds for 0.3 s, dims them all
 * together, then does the same for the lower row. IsRowAvailable checks whether a row has a living
 * character and moves that row's first arrow 105 units below it, or to y = -1000 when no one is
 * left. Hide stops every coroutine, including unfinished glows.
 */
using UnityEngine;
using System.Collections;

public class SkillTargetAnimationRow : SkillTargetAnimation {
	public GameObject root;
	
	public tk2dSprite[] upperArrows;
	public tk2dSprite[] lowerArrows;
	
	public BattlePosition[] upperPos;
	public BattlePosition[] bottomPos;
	
	private bool isShowing;
	
	private Color minCol = new Color(1, 1, 1, 0.2f);
	private Color maxCol = new Color(1, 1, 1, 0.8f);
	
	public override void Show() {
		if (!isShowing)
			StartCoroutine(Play());
	}
	
	public override void Hide() {
		isShowing = false;
		StopAllCoroutines();
		root.SetActive(false);
	}
	
	private IEnumerator Glow(tk2dSprite arrow, Color startingColor, Color targetColor) {
		float t = 0.0f;
		float duration = 0.3f;

		while (t < duration) {
			t += Time.deltaTime;
			
			if (t > duration)
				t = duration;
				
			Color col = Color.Lerp(startingColor, targetColor, t/duration);
			arrow.color = col;
			
			yield return null;
		}
	}
	
	private IEnumerator Play() {
		isShowing = true;
		root.SetActive(true);
		
		bool topAvailable = IsRowAvailable(true);
		bool bottomAvailable = IsRowAvailable(false);
		
		// One loop sets both arrow sets, so lowerArrows must be at least as long as upperArrows.
		for (int i = 0; i < upperArrows.Length; i++) {
			upperArrows[i].color = minCol;
			lowerArrows[i].color = minCol;
			
			upperArrows[i].gameObject.SetActive(topAvailable);
			lowerArrows[i].gameObject.SetActive(bottomAvailable);
		}
		
		while (isShowing) {
			if (IsRowAvailable(true)) {
				for (int i = 0; i < upperArrows.Length; i++) {
					yield return StartCoroutine(Glow(upperArrows[i], minCol, maxCol));
				}
				yield return new WaitForSeconds(0.3f);
				
				for (int i = 0; i < upperArrows.Length; i++) {
					// Every dim except the last starts without waiting, so the whole row fades
					// together and the loop continues when the last dim is done.
					if (i == upperArrows.Length - 1) yield return StartCoroutine(Glow(upperArrows[i], maxCol, minCol));
					else StartCoroutine(Glow(upperArrows[i], maxCol, minCol));
				}
			}
			
			if (IsRowAvailable(false)) {
				for (int i = 0; i < lowerArrows.Length; i++) {
					yield return StartCoroutine(Glow(lowerArrows[i], minCol, maxCol));
				}
				yield return new WaitForSeconds(0.3f);
				
				for (int i = 0; i < lowerArrows.Length; i++) {
					if (i == lowerArrows.Length - 1) yield return StartCoroutine(Glow(lowerArrows[i], maxCol, minCol));
					else StartCoroutine(Glow(lowerArrows[i], maxCol, minCol));
				}
			}
			
			yield return null;
		}
		
		root.SetActive(false);
	}
	
	private bool IsRowAvailable(bool top) {
		BattlePosition[] posArr = top? upperPos: bottomPos;
		Transform yGuide = top? upperArrows[0].transform: lowerArrows[0].transform;

		bool available = false;
		
		for (int i = 0; i < posArr.Length; i++) {
			if (posArr[i].Character.IsExist && !posArr[i].Character.IsDead) {
				available = true;
				
				Vector3 pos = yGuide.localPosition;
				pos.y = posArr[i].Character.transform.localPosition.y - 105.0f;
				yGuide.localPosition = pos;
				break;
			}
		}
		
		if (!available) {
			Vector3 pos = yGuide.localPosition;
			pos.y = -1000;
			yGuide.localPosition = pos;
		}
		
		return available;
	}
}
