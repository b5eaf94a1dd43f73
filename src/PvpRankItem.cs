/*
 * Fills one ranking row from a player's data and rank. Ranks 1 to 3 get "st", "nd" or "rd" and
 * their own colours; any other rank gets white and no suffix.
 */
using UnityEngine;

public class PvpRankItem : MonoBehaviour {
	public UILabel rank;
	public UILabel rankSuffix;
	public UILabel playerName;
	public UILabel playerLevel;
	
	static Color firstColor = new Color(1f, 0.875f, 0.3f); // White-ish gold
	static Color secondColor = new Color(0.8f, 0.8f, 0.8f); // Silver
	static Color thirdColor = new Color(0.945f, 0.662f, 0.455f); // Copper
	
	void Start() {
	}
	
	public void UpdateInfo(ParsePlayerData data, int curRank) {
		rank.text = curRank.ToString();
		UpdateSuffixAndColor(curRank);
		
		playerName.text = data.PlayerName;
        // The level reads MAX when the rank table has no entry for the next level, e.g. level 30
        // with no key 31.
        playerLevel.text = ZenvonixData.RankDictionary.ContainsKey(data.PlayerLevel + 1) ? data.PlayerLevel.ToString() : "MAX";
	}
	
	void UpdateSuffixAndColor(int curRank) {
		switch (curRank) {
		case 1:
			rankSuffix.text = "st";
			rankSuffix.color = firstColor;
			break;
		case 2:
			rankSuffix.text = "nd";
			rankSuffix.color = secondColor;
			break;
		case 3:
			rankSuffix.text = "rd";
			rankSuffix.color = thirdColor;
			break;
		default:
			rankSuffix.text = string.Empty;
			rankSuffix.color = Color.white;
			break;
		}
		
		// The rank number copies the suffix colour, so both always match, including white for
		// ranks past third.
		rank.color = rankSuffix.color;
	}
}
