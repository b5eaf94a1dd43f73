/*
 * Plays a tweener back and forth without end while enabled; the flag keeps Start and OnEnable from
 * launching two loops.
 */
using UnityEngine;
using System.Collections;

public class TutorialTriangleAnimation : MonoBehaviour {
	
	public AzureTweener tweener;
	
	private bool isAnimating;
	
	void OnEnable () {
		if(!isAnimating) {
			StartCoroutine(Animate());
		}
	}
	
	void OnDisable () {
		isAnimating = false;
	}
	
	void Start () {
		if(!isAnimating) {
			StartCoroutine(Animate());
		}
	}
	
	private IEnumerator Animate () {
		isAnimating = true;
		tweener.Reset();
		var t = tweener.CurrentT;
		var dur = tweener.Duration;
		var forward = true;
		while(isAnimating) {
			t += forward ? Time.deltaTime : -Time.deltaTime;
			// Past an end, t is clamped there and the direction flips: duration 1, t 0.98, step
			// 0.05 gives 1.03, so t becomes 1.
			if( forward ? t > dur : t < 0) {
				t = forward ? dur : 0;
				forward = !forward;
			}
			tweener.Interpolate(t);
			yield return null;
		}
	}
}
