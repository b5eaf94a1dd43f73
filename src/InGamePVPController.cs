/*
 * Runs an automatic round between two four-slot sides. Simulate sets the BATTLE state and then
 * lets left slots 0 to 3 attack in turn, followed by right slots 0 to 3. Each attack is played to
 * completion before the next one starts. An attacker hits the first living opponent in its target
 * order.
 */
using UnityEngine;
using System.Collections;

public class InGamePVPController : MonoBehaviour {
	public BattlePosition[] leftPositions;
	public BattlePosition[] rightPositions;

	private InGameInputController controller;
	/// <summary>
	/// One row per attacker slot, giving the order in which opposing slots are tried. Slot 1 tries
	/// 1, 0, 3, 2. Rows 0 and 2 are the same, as are rows 1 and 3.
	/// </summary>
	private int[][] targetIndexes = new int[][]{
		new int[]{0,1,2,3},
		new int[]{1,0,3,2},
		new int[]{0,1,2,3},
		new int[]{1,0,3,2}
	};

	// Use this for initialization
	void Start () {
		controller = InGameInputController.Instance;
	}

	private IEnumerator Simulate() {
		controller.ChangeState(InGameInputController.STATE.BATTLE);
		for (int i = 0; i < 4; i++) {
			yield return StartCoroutine(Attack(true, i));
		}
		for (int i = 0; i < 4; i++) {
			yield return StartCoroutine(Attack(false, i));
		}
	}

	private IEnumerator Attack(bool left, int index) {
		AttackResult result = null;
		InGameCharacter attacker = left ? leftPositions[index].Character : rightPositions[index].Character;
		if (attacker != null && !attacker.IsDead) {
			// A living attacker that cannot attack ends the coroutine at once, so nothing is
			// played.
			if (!attacker.CanAttack()) { yield break; }
			// Get a nonnull target
			InGameCharacter target = null;
			for (int j = 0; j < targetIndexes[index].Length; j++) {
				InGameCharacter cha = left ? rightPositions[targetIndexes[index][j]].Character : leftPositions[targetIndexes[index][j]].Character;
				if (cha != null && !cha.IsDead) {
					target = cha;
					break;
				}
			}
			if (target != null) {
				result = attacker.Attack(target);
			}
		}
		// With no attacker, no target or a failed check, the result stays null and no animation
		// plays.
		if (result != null) {
			yield return StartCoroutine(controller.PlayAttackResult(result));
		}
	}
}
