/*
 * Marks the targets of a skill with one circle under each living character and pulses their alpha
 * until hidden. Start, which Show also calls, moves the root to centerPos and shows or hides each
 * circle according to the affectedPos entry at the same index. Because of this, circles and
 * affectedPos must line up by index. Show starts the pulse only when it is not already running;
 * Hide stops it and disables the root.
 */
using UnityEngine;
using System.Collections;

public class SkillTargetAnimationAll : SkillTargetAnimation {
	public GameObject root;
	public Transform offsetY;
	public tk2dSprite[] circles;
	
	private bool isShowing;
	
	public Transform centerPos;
	public BattlePosition[] affectedPos;

	protected override void Start() {
		root.transform.position = centerPos.position;
		
		for (int i = 0; i < circles.Length; i++) {
			if (affectedPos[i].Character == null) {
				circles[i].renderer.enabled = false;
				continue;
			}
			
			if (affectedPos[i].Character.IsDead || !affectedPos[i].Character.IsExist) {
				circles[i].renderer.enabled = false;
			}
			else {
				circles[i].renderer.enabled = true;
				
				Vector3 pos = affectedPos[i].transform.position;
				pos.y += offsetY.position.y;
				pos.z = 110.0f;
				
				circles[i].transform.position = pos;
			}
		}
	}
	
	public override void Show() {
		Start();
		if (!isShowing)
			StartCoroutine(StartShowing());
	}
	
	private IEnumerator StartShowing() {
		isShowing = true;
		root.SetActive(true);
		
		Color currColor = new Color(1, 1, 1, 0.3f);
		
		for (int i = 0; i < circles.Length; i++) {
			circles[i].color = currColor;
		}
		
		while (isShowing) {
			float t = 0;
			float dur = 0.5f;
			
			//Highlight
			while (t < dur) {
				t += Time.deltaTime;
				
				if (t > dur)
					t = dur;
				
				// Each half-cycle moves alpha between 0.3 and 0.7 over 0.5 s and then holds for
				// 0.5 s, so one full pulse takes 2 s.
				currColor.a = 0.3f + 0.4f * t / dur;
				for (int i = 0; i < circles.Length; i++) {
					circles[i].color = currColor;
				}
				
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
			
			//Unlight
			t = 0;
			dur = 0.5f;
			while (t < dur) {
				t += Time.deltaTime;
				
				if (t > dur)
					t = dur;
				
				currColor.a = 0.3f + 0.4f * (1 - (t / dur));
				for (int i = 0; i < circles.Length; i++) {
					circles[i].color = currColor;
				}
				
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		}
		
		isShowing = false;
	}
	
	public override void Hide() {
		isShowing = false;
		StopAllCoroutines();
		root.SetActive(false);
	}
}
