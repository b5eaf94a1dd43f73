/*
 * Shows an unlock banner for a stage and waits for the player to dismiss it. StartTrigger runs
 * three coroutines in order. The first fades the panel in, then plays the banner tween, sound and
 * trail. The second waits for a full mouse press and release. The third tweens the banner back
 * while fading the panel out, then deactivates it. The message comes from a fixed table keyed by
 * stage, and both tweeners are reset on every show.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class NewMapNotifController : MonoBehaviour {

	/// <summary>
	/// NGUI-style colour tags; each message closes its coloured span with "[-]".
	/// </summary>
	private const string colorCode = "[74E9F9]";
	private const string colorCode2 = "[C43DE1]";

	public UIPanel panel;
	public AzureTweener tweener;
	public UISprite notif;

	public UISprite trailSprite;
	public AzureTweener trail;
	public UILabel label;

	/// <summary>
	/// StartShowing indexes this table directly, so triggering a stage with no entry here throws
	/// KeyNotFoundException; the entries for the numbered stages quote the name looked up in
	/// MAP_NAMES.
	/// </summary>
	public readonly Dictionary<ZenvonixConstants.STAGES, string> notifTexts = new Dictionary<ZenvonixConstants.STAGES, string>() {
		{ ZenvonixConstants.STAGES.STAGE1, "New skirmish map " + colorCode + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE1] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE2, "New skirmish map " + colorCode + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE2] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE3, "New skirmish map " + colorCode + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE3] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE4, "New skirmish map " + colorCode + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE4] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE5, "New skirmish map " + colorCode2 + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE5] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE6, "New skirmish map " + colorCode2 + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE6] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE7, "New skirmish map " + colorCode2 + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE7] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE8, "New skirmish map " + colorCode2 + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE8] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE9, "New skirmish map " + colorCode + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE9] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE10, "New skirmish map " + colorCode + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE10] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE11, "New skirmish map " + colorCode2 + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE11] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.STAGE12, "New skirmish map " + colorCode2 + "\"" + ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE12] + "\"" + "[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.BOSS1, "New " + colorCode2 + "Skirmish Difficulty (BOSS)[-] has been unlocked" },
		{ ZenvonixConstants.STAGES.DUNGEON, "[fede99]Dungeon Mode[-] has been unlocked" },
	};

	private void Start() {
	}

	/// <summary>
	/// Returns an enumerator, so the caller must run it as a coroutine; yielding on it finishes
	/// only after the banner has been dismissed and fully hidden.
	/// </summary>
	public IEnumerator StartTrigger(ZenvonixConstants.STAGES stage) {
		yield return StartCoroutine(StartShowing(stage));
		yield return StartCoroutine(ReadInput());
		yield return StartCoroutine(StartHiding());
	}

	/// <summary>
	/// Fades the trail sprite from alpha 1 to 0 over the trail's duration, then keeps waiting while
	/// the trail tween still reports it is running.
	/// </summary>
	private IEnumerator AnimateTrail() {
		trail.Tween();
		float t = 0;
		float dur = trail.duration;
		while (t < dur) {
			t += Time.deltaTime;
			// Clamping makes the last frame land exactly on the end value; for example, with t =
			// 0.31 and dur = 0.3, the value becomes 0.3, so the alpha ends at 0.
			if (t > dur) {
				t = dur;
			}
			trailSprite.alpha = 1 - t / dur;
			yield return null;
		}
		while (trail.IsTweening) {
			yield return null;
		}
	}

	/// <summary>
	/// Sequence: a 0.3 s panel fade-in, then the banner tween and unlock sound, a 0.2 s fade-in of
	/// the notif sprite, and finally the trail animation.
	/// </summary>
	private IEnumerator StartShowing(ZenvonixConstants.STAGES stage) {
		label.text = notifTexts[stage];

		float t = 0;
		float dur = 0.3f;
		// The tweener's object stays inactive through the panel fade and is switched on only when
		// its tween starts.
		tweener.gameObject.SetActive(false);
		tweener.Reset();
		trail.Reset();
		panel.gameObject.SetActive(true);

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}

		tweener.gameObject.SetActive(true);
		tweener.Tween();
		AzureSoundManager2D.PlaySFX("SFX_Unlocked");

		t = 0;
		dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			notif.alpha = t / dur;
			yield return null;
		}

		yield return StartCoroutine(AnimateTrail());
	}

	private IEnumerator StartHiding() {
		float t = 0;
		// The fade-out uses the tweener's own Duration, so the panel reaches alpha 0 as the
		// tween-back time runs out.
		float dur = tweener.Duration;
		tweener.TweenBack();

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) {
				t = dur;
			}
			panel.alpha = 1 - t / dur;
			yield return null;
		}
		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Ends only after a press and then a release; a release with no earlier press seen by this
	/// loop is ignored. Because the press branch wins, a press and release in the same frame are
	/// not counted as a release.
	/// </summary>
	private IEnumerator ReadInput() {
		bool isTapped = false;
		while (true) {
			if (Input.GetMouseButtonDown(0)) {
				isTapped = true;
			} else if (isTapped) {
				if (Input.GetMouseButtonUp(0)) {
					yield break;
				}
			}
			yield return null;
		}
	}
}
