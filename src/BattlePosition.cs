/*
 * Holds one battlefield slot: its range row, links to the front, back and side slots, and the
 * character standing in it. Occupancy is simply whether a character is assigned. Moving characters
 * between slots is done by setting each character's Position rather than by writing the slots
 * directly. ReplaceWithTail shifts the scene objects forward along the chain of tail transforms.
 */
using UnityEngine;

public class BattlePosition : MonoBehaviour {
    public enum RANGE {
        FRONT,
        BACK,
        RESERVE,
    }

    /// <summary>
    /// Transform whose first child is the hero that moves into this slot when ReplaceWithTail runs.
    /// </summary>
    public Transform tail;	//place to put hero which beside this battleposition

    public RANGE range;

    public BattlePosition front;
    public BattlePosition back;
    public BattlePosition side;

    public InGameCharacter character = null;
    public InGameCharacter Character {
        get {
            return character;
        }
        set {
            character = value;
        }
    }
    public int Range {
        get {
            // Numeric order of the enum: FRONT 0, BACK 1, RESERVE 2.
            return (int)range;
        }
    }
    public bool IsOccupied {
        get {
            return (character != null);
        }
    }

    public BattlePosition Front {
        get {
            return front;
        }
    }

    public BattlePosition Back {
        get {
            return back;
        }
    }

    public BattlePosition Side {
        get {
            return side;
        }
    }

    void Start() {

    }

    /// <summary>
    /// Nothing here assigns the character fields; the swap depends on the InGameCharacter.Position
    /// setter. The other slot's occupant is checked and moved first, then this slot's occupant.
    /// </summary>
    public void SwapCharacter(BattlePosition pos2) {
        if (pos2.IsOccupied) {
            pos2.Character.Position = this;
        }

        if (IsOccupied) {
            Character.Position = pos2;
        }
    }

    public void RemoveCharacter() {
        character = null;
    }

    /// <summary>
    /// Deactivates and detaches this slot's current child, then pulls the tail's first child in and
    /// snaps it to this position. It then recurses on the tail's own BattlePosition, so every slot
    /// down the chain shifts up by one. The recursion stops at a missing or empty tail.
    /// </summary>
    public void ReplaceWithTail() {
        //remove child character
        if (transform.childCount > 0) {	//replaced char is removed from scene
            transform.GetChild(0).gameObject.SetActive(false);
            transform.DetachChildren();
        }

        if (tail && tail.childCount > 0) {
            tail.GetChild(0).parent = transform;
            transform.GetChild(0).position = transform.position;
            tail.GetComponent<BattlePosition>().ReplaceWithTail();

            //put idle
            if (tail.childCount > 0) {
                tail.GetComponentInChildren<InGameCharacter>().PlayAnimation("idle");
            }
        }
    }
}
