/*
 * Places pooled damage-text animations above characters and tracks how many are playing. Each
 * index names one fixed DamageTextAnimation, so reusing an index moves that same text. The
 * overloads resolve a world position and then share the Vector3 version, which adds an offset and
 * starts the animation.
 */
using UnityEngine;
using System.Collections;

public class PopUpTextController : MonoBehaviour {
	public DamageTextAnimation[] textAnimations;

	private int playingCount;
	public bool IsPlaying { get { return playingCount > 0; } }

	private Vector3 offsetZ = new Vector3(0, -15, -50);

	// Use this for initialization
	void Start () {
		// Scales the vertical offset by aspect ratio relative to 1.775. At 1136 by 640 it stays
		// -15, and at 4:3 it becomes about -11.3.
		offsetZ.y = offsetZ.y * Screen.width / Screen.height / 1.775f;
	}

	public void ShowText(int index, string label, InGameCharacter target, bool[] shouldShow) {
		// The flag array is indexed by the same index as the text animation.
		if (shouldShow[index]) {
			ShowText(index, label, target.transform.position);
		}
	}

	public void ShowText(int index, string label, InGameCharacter target, bool onPosition) {
		Vector3 pos = target.transform.position;
		if (onPosition) {
			// Keeps the character's height and depth but takes x from its battle position.
			pos.x = target.Position.transform.position.x;
		}
		ShowText(index, label, pos);
	}

	public Coroutine ShowText(int index, string label, Vector3 pos) {
		textAnimations[index].transform.position = pos + offsetZ;
		return StartCoroutine(Show(textAnimations[index], label));
	}

	private IEnumerator Show(DamageTextAnimation textAnim, string text) {
		// The counter goes up when a text starts and down when it ends, so IsPlaying is true while
		// any text is still showing.
		playingCount++;
		textAnim.Show(text);
		while (textAnim.IsPlaying) {
			yield return (0.1f);
		}
		playingCount--;
	}
}
