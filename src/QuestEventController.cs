/*
 * Picks one quest module at random among those whose CanBeTriggered returns true; GoQuest plays it
 * through Trigger, GoQuestAI resolves it through DoQuest, and both return false without acting
 * when none qualifies.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class QuestEventController : MonoBehaviour {

	public QuestEventModule[] modules;

	void Start() {
	}

	public bool GoQuest(int heroID, Ruler ruler) {
		List<QuestEventModule> possible =
			new List<QuestEventModule>(modules.Where(mod => mod.CanBeTriggered() == true));

		if(possible.Count > 0) {
			// Trigger's coroutine is not awaited, so this returns true while the quest still
			// plays.
			possible[AzureRNG.PickRandomIndex(possible.Count)].Trigger(heroID);
			return true;
		}

		return false;
	}

	public bool GoQuestAI(int heroID, Ruler ruler) {
		List<QuestEventModule> possible =
			new List<QuestEventModule>(modules.Where(mod => mod.CanBeTriggered() == true));

		if(possible.Count > 0) {
			possible[AzureRNG.PickRandomIndex(possible.Count)].DoQuest(heroID);
			return true;
		}

		return false;
	}
}
