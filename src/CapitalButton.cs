/*
 * On click, goes to the capital, but only once Data.IsFinishedTutorial() returns true.
 */
using UnityEngine;

public class CapitalButton : WorldManager {
	private void OnClick() {
		if (Data.IsFinishedTutorial())
			world.GoToCapital();
	}
}
