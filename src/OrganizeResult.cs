/*
 * Pairs a character array with a battle position array, storing both references as given.
 */
using UnityEngine;

public class OrganizeResult {
	public InGameCharacter[] chars;

	public BattlePosition[] positions;

	public OrganizeResult(InGameCharacter[] chars, BattlePosition[] positions) {
		this.chars = chars;
		this.positions = positions;
	}
	
}
