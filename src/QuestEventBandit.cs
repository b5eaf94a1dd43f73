/*
 * Runs a bandit quest event. It rolls a per-hero success chance and, on success, adds a random
 * unit to the current ruler and saves the world. It then plays a panel sequence with the hero, a
 * filling bar, the result and the dialog helpers from QuestEventModule. The outcome is decided and
 * applied before any animation begins, so the panel only reports it. DoQuest is the path without
 * animation: it rolls, rewards and also spends one EP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestEventBandit : QuestEventModule {

	public AzureTweener[] tweeners;

	public UISprite reward;
	public AzureTweener rewardTweener;

	WorldController world;

	/// <summary>
	/// Success chance per hero unit ID, passed to AzureRNG.TryChance; a hero ID missing from this
	/// map makes the indexer throw KeyNotFoundException in DoQuest and StartTrigger.
	/// </summary>
	Dictionary<int, float> SUCCESS_RATE = new Dictionary<int, float>() {
		{ UnitIDs.HATSHEPSUT, 70 },
		{ UnitIDs.ANKHESENAMUN, 75 },
		{ UnitIDs.TUTANKHAMUN, 80 },
		{ UnitIDs.EXECUTIONER, 50 },
		{ UnitIDs.CHARIOT, 90 },
		{ UnitIDs.HORUS_DISCIPLE, 75 },
		{ UnitIDs.THOTMOSE_SOLDIER, 55 },
		{ UnitIDs.RAMESSES_SOLDIER, 85 },
		{ UnitIDs.INFANTRY_CONSCRIPT, 70 },
		{ UnitIDs.ARCHER_CONSCRIPT, 70 },
		{ UnitIDs.ENGINEER_CONSCRIPT, 90 },
		{ UnitIDs.ASSASSIN, 70 },
	};

	void Start() {
		world = WorldController.Instance;
	}

	public override Coroutine Trigger(int heroID) {
		return StartCoroutine(StartTrigger(heroID));
	}

	public Coroutine Show() {
		return StartCoroutine(StartShowing());
	}

	/// <summary>
	/// Tweeners are reset before the panel is activated so they start from their initial pose, then
	/// panel alpha rises linearly from 0 to 1 over 0.3 s, e.g. 0.5 at t = 0.15 s.
	/// </summary>
	IEnumerator StartShowing() {
		for(int i = 0; i < tweeners.Length; i++)
			tweeners[i].Reset();

		panel.gameObject.SetActive(true);
		for(int i = 0; i < tweeners.Length; i++)
			tweeners[i].Tween();

		float t = 0;
		float dur = 0.3f;

		while(t < dur) {
			t += Time.deltaTime;

			if(t > dur) t = dur;
			panel.alpha = t / dur;

			yield return null;
		}
	}

	public Coroutine Hide() {
		return StartCoroutine(StartHiding());
	}

	/// <summary>
	/// Alpha falls from 1 to 0 over 0.3 s, then the success particle stops and the panel is
	/// deactivated one frame later.
	/// </summary>
	IEnumerator StartHiding() {
		for(int i = 0; i < tweeners.Length; i++)
			tweeners[i].TweenBack();

		float t = 0;
		float dur = 0.3f;

		while(t < dur) {
			t += Time.deltaTime;

			if(t > dur) t = dur;
			panel.alpha = 1 - (t / dur);

			yield return null;
		}

		successParticle.Stop();

		yield return null;

		panel.gameObject.SetActive(false);
	}

	public override bool CanBeTriggered() {
		Ruler ruler = world.GetCurrentRuler();
		return (!ruler.IsPopulationMaxed);
	}

	public override void DoQuest(int heroID) {
		bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);

		if(success)
			ApplyReward();

		// One EP is spent whether or not the roll succeeded.
		world.GetCurrentRuler().ReduceEP(1);
	}

	//if failed, return -1
	int ApplyReward() {
		Ruler ruler = world.GetCurrentRuler();
		// Returns -1 without changing anything when population is maxed; StartTrigger then shows a
		// failure.
		if(ruler.IsPopulationMaxed)
			return -1;

		// The 15 chance roll happens only when Data.LoadDuelist() returns true; if it succeeds the
		// candidate list holds only unit ID 23, so that unit joins and is unlocked first if
		// needed.
		bool isLucky = (Data.LoadDuelist()) ?
			AzureRNG.TryChance(15) : false;

		List<int> possibleJoin = (isLucky) ?
			new List<int>() : new List<int>(ruler.GetUnlockedUnitID());

		if(!isLucky) {
			possibleJoin.Remove(ruler.Hero1ID);
			possibleJoin.Remove(ruler.Hero2ID);
			possibleJoin.Remove(23);

		} else {
			possibleJoin.Add(23);
		}

		int result = possibleJoin[Random.Range(0, possibleJoin.Count)];
		if(!ruler.IsUnitUnlocked(result))
			ruler.UnlockUnit(result);

		ruler.AddNewUnit(result, false);

		world.SaveWorld();

		return result;
	}

	IEnumerator StartTrigger(int hero) {
		this.heroID = hero;

		bool success = AzureRNG.TryChance(SUCCESS_RATE[heroID]);
		int joined = (success) ? ApplyReward() : -1;
		// Any joined value below 1, including the -1 from a maxed population, turns the shown
		// result into a failure.
		if(joined < 1) success = false;

		rewardTweener.gameObject.SetActive(false);
		rewardTweener.Reset();

		result.gameObject.SetActive(false);

		progressBar.gameObject.SetActive(false);
		progressBar.fillAmount = 0;
		progressBar.color = Color.white;
		progressBar.alpha = 0;

		icon.alpha = 0;
		sprite.sprite2D = ZenvonixData.Get2DIllustration(ZenvonixData.UnitDictionary[heroID].Name);
		dialog.text = string.Empty;

		Resources.UnloadUnusedAssets();

		yield return Show();
		AzureSoundManager2D.PlaySFX("SFX_Dialogue");

		yield return ShowDialog(PreDialog, true);

		progressBar.gameObject.SetActive(true);
		yield return FadeWidget(dialog, true, 0.1f);
		yield return FadeWidget(progressBar, false, 0.2f);


		AzureSoundManager2D.PlaySFX("SFX_SwordFight");
		yield return FillBar(1);

		result.text = (success) ? "SUCCESSFUL" : "FAILED";
		progressBar.color = (success) ? Color.white : Color.red;

		if(success) {
			successParticle.Play();
			AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");
		} else {
			AzureSoundManager2D.PlaySFX("SFX_FailAnthem");
		}

		result.gameObject.SetActive(true);

		yield return FadeWidget(result, false, 0.3f);
		yield return new WaitForSeconds(0.5f);

		// Not yielded, so the bar fades out alongside the result label.
		FadeWidget(progressBar, true, 0.3f);
		yield return FadeWidget(result, true, 0.3f);

		// The raw first outcome line is set while the dialog is transparent, then faded in;
		// ShowDialog later skips its fade for that line when normalizing leaves the text
		// unchanged.
		dialog.text = (success) ? SuccessDialog[0] : FailedDialog[0];

		yield return FadeWidget(dialog, false, 0.1f);
		yield return FadeWidget(icon, true, 0.3f);

		if(success) {
			yield return ShowDialog(SuccessDialog);

			reward.spriteName = ZenvonixData.UnitDictionary[joined].Name;
			rewardTweener.gameObject.SetActive(true);
			rewardTweener.Tween();

			AzureSoundManager2D.PlaySFX("SFX_RewardItem");

			world.GetCurrentRuler().OnPopulationChanged();
			while(rewardTweener.IsTweening) yield return null;

		} else {
			yield return ShowDialog(FailedDialog);
		}


		// A fresh press must be seen in this loop before its release closes the panel, so a
		// leftover release from the last dialog tap does not count.
		bool isTapped = false;

		while(true) {
			if(Input.GetMouseButtonDown(0)) {
				isTapped = true;

			} else if(isTapped && Input.GetMouseButtonUp(0)) {
				break;
			}

			yield return null;
		}

		AzureSoundManager2D.PlaySFX("SFX_DialogueClose");
		yield return Hide();
	}
}
