/*
 * Announces newly unlocked tactics in the command panel. Show checks four conditions. Each pairs
 * an unlock test (finished tutorial, or at least one victory on stage 1, 2 or 3) with an
 * ObscuredPrefs flag that is not yet set. The sequence starts only when at least one condition is
 * true; otherwise Show returns null. The sequence fades in an intro, opens the tactics panel, then
 * shows one two-page dialog per pending tactic in a fixed order, and each dialog sets its flag
 * once dismissed.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialTactics : MonoBehaviour {

	public UIPanel panel;

	public UISprite newDialog;
	public UISprite newTactics;

	public UISprite dialogQuest;
	public UILabel questLabel1, questLabel2;
	public UISprite newQuest;

	public UISprite dialogScout;
	public UILabel scoutLabel1, scoutLabel2;
	public UISprite newScout;

	public UISprite dialogRiot;
	public UILabel riotLabel1, riotLabel2;
	public UISprite newRiot;

	public UISprite dialogAssassin;
	public UILabel assassinLabel1, assassinLabel2;
	public UISprite newAssassin;

	private CommandPanelController command;

	private void Awake() {
		command = FindObjectOfType<CommandPanelController>();
	}

	/// <summary>
	/// Callers can yield on the returned Coroutine; a null result means nothing is pending, and
	/// yielding on it waits one frame.
	/// </summary>
	public Coroutine Show() {
		bool quest = Data.IsFinishedTutorial() && !ObscuredPrefs.GetBool("nasnd");
		bool scout = Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE1) > 0 && !ObscuredPrefs.GetBool("nsjnd");
		bool riot = Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE2) > 0 && !ObscuredPrefs.GetBool("nfuad");
		bool assassinate = Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE3) > 0 && !ObscuredPrefs.GetBool("kanxy");

		if (quest || scout || riot || assassinate) {
			return StartCoroutine(StartShowing(quest, scout, riot, assassinate));
		}

		return null;
	}

	private IEnumerator StartShowing(bool quest, bool scout, bool riot, bool assassinate) {
		// New badges are set up front for every pending tactic; each one is faded and turned off
		// by its own dialog.
		newTactics.gameObject.SetActive(true);
		newQuest.gameObject.SetActive(quest);
		newScout.gameObject.SetActive(scout);
		newRiot.gameObject.SetActive(riot);
		newAssassin.gameObject.SetActive(assassinate);

		yield return StartCoroutine(ShowIntro());

		if (quest) {
			yield return StartCoroutine(ShowDialog(
				"nasnd",
				dialogQuest,
				questLabel1,
				questLabel2,
				newQuest));
		}

		if (scout) {
			yield return StartCoroutine(ShowDialog(
				"nsjnd",
				dialogScout,
				scoutLabel1,
				scoutLabel2,
				newScout));
		}

		if (riot) {
			yield return StartCoroutine(ShowDialog(
				"nfuad",
				dialogRiot,
				riotLabel1,
				riotLabel2,
				newRiot));
		}

		if (assassinate) {
			yield return StartCoroutine(ShowDialog(
				"kanxy",
				dialogAssassin,
				assassinLabel1,
				assassinLabel2,
				newAssassin));
		}

		panel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fades the panel in over 0.3 s and waits for a tap. It then shows all four tactics in the
	/// command panel and fades newDialog out over 0.3 s.
	/// </summary>
	private IEnumerator ShowIntro() {
		panel.gameObject.SetActive(true);
		float t = 0f;
		float dur = 0.3f;

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			panel.alpha = t / dur;
			yield return null;
		}

		yield return StartCoroutine(StartWaitTap());
		newTactics.gameObject.SetActive(false);

		yield return command.ShowTactics(true, true, true, true);

		t = 0f;

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			newDialog.alpha = 1f - t / dur;
			yield return null;
		}
	}

	/// <summary>
	/// Each dialog fades in over 0.3 s and needs two taps, one per label. It then fades out
	/// together with its new icon and only then saves its flag, so leaving mid-dialog shows it
	/// again next time.
	/// </summary>
	private IEnumerator ShowDialog (string prefs, UISprite dialog, UILabel label1, UILabel label2, UISprite newIcon) {
		label1.gameObject.SetActive(true);
		label2.gameObject.SetActive(false);
		dialog.gameObject.SetActive(true);

		float t = 0f;
		float dur = 0.3f;

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			dialog.alpha = t / dur;
			yield return null;
		}

		yield return StartCoroutine(StartWaitTap());
		label1.gameObject.SetActive(false);
		label2.gameObject.SetActive(true);
		yield return StartCoroutine(StartWaitTap());

		t = 0f;

		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			float tDur = 1f - t / dur;
			dialog.alpha = tDur;
			newIcon.alpha = tDur;
			yield return null;
		}

		newIcon.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		ObscuredPrefs.SetBool(prefs, true);
		ObscuredPrefs.Save();
	}

	/// <summary>
	/// A tap counts only when a press is seen in one frame and the release in a later one; a
	/// release with no press seen first is ignored.
	/// </summary>
	private IEnumerator StartWaitTap() {
		bool isTapping = false;

		while (true) {
			if (Input.GetMouseButtonDown(0)) {
				isTapping = true;
			} else if (isTapping && Input.GetMouseButtonUp(0)) {
				AzureSoundManager2D.PlaySFX("SFX_Assign");
				yield break;
			}
			yield return null;
		}
	}
}
