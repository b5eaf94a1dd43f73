/*
 * Shows the badge when AchievementController reports a claimable achievement, checking again at
 * start, on each achievement change, and when the panel has loaded its items.
 */
using UnityEngine;

public class AchievementNotification : MonoBehaviour {
	public GameObject notif;

	// Use this for initialization
	void Start () {
		ZenvonixAchievement.Changed += HandleClaimed;
		AchievementController.Loaded += HandleClaimed;
		
		notif.gameObject.SetActive(AchievementController.ClaimAvailable());
	}
	
	void OnDestroy() {
		ZenvonixAchievement.Changed -= HandleClaimed;
		AchievementController.Loaded -= HandleClaimed;
	}
	
	void HandleClaimed ()
	{
		notif.gameObject.SetActive(AchievementController.ClaimAvailable());
	}
}
