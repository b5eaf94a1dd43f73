/*
 * Shows the GP value of this stage's campaign win reward in the label, written once at Start.
 */
using UnityEngine;

public class SelectMapRewardExpAdjuster : MonoBehaviour {

    public UILabel label;

    public ZenvonixConstants.STAGES stage = ZenvonixConstants.STAGES.STAGE1;

	// Use this for initialization
	void Start () {
        label.text = ZenvonixConstants.CAMPAIGN_REWARD_WIN[stage].GP.ToString();
	}
}
