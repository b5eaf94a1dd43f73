/*
 * Carries the fortresses, ruler, units and flags of one attack, as filled by
 * ArrangeUnitController.BeginAttack and passed to world.ProcessPlayerAttackRequest.
 */
using System.Collections.Generic;

public class AttackRequest {
    public Fortress target;
    public Fortress attackerFort;
    public List<Character> attackingUnits;
    public Ruler attackingRuler;
    public bool isPlayerAttacking;
    public bool isPlayerInvolved;
}
