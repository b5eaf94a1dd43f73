using UnityEngine;
using System.Collections;

/// <summary>
/// The tactics panel (quest, scout, riot, assassinate). ShowTactics slides it in with the given
/// tactics shown; TutorialTactics waits on it.
/// </summary>
[AddComponentMenu("World/CommandPanelController")]
public class CommandPanelController : MonoBehaviour {
	/* class variables */
	public UIPanel panel;
	public AzureTweener tweener;
	public GameObject questButton;
	public GameObject scoutButton;
	public GameObject riotButton;
	public GameObject assassinateButton;
	
	public Coroutine ShowTactics(bool quest, bool scout, bool riot, bool assassinate) {
		return StartCoroutine(StartShowing(quest, scout, riot, assassinate));
	}
	
	private IEnumerator StartShowing(bool quest, bool scout, bool riot, bool assassinate) {
		questButton.SetActive(quest);
		scoutButton.SetActive(scout);
		riotButton.SetActive(riot);
		assassinateButton.SetActive(assassinate);
		
		panel.gameObject.SetActive(true);
		tweener.Reset();
		tweener.Tween();
		while (tweener.IsTweening) yield return null;
	}
}
