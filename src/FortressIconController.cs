/*
 * Shows red attack markers above enemy neighbors of the selected fortress while the world is in
 * the INVADE state. It caches the latest selection and attackable list from world events. On
 * entering INVADE it marks the neighbors that are also attackable; leaving INVADE hides every
 * marker. Markers come from a fixed array used as a pool, taken in order.
 */
using System.Collections.Generic;
using UnityEngine;
using WorldState = WorldController.STATE;

public class FortressIconController : MonoBehaviour {
    public GameObject[] iconAttackRed;

    /// <summary>
    /// Pool entries currently in use, in the order they were taken from iconAttackRed.
    /// </summary>
    private List<GameObject> redList;
    private WorldState currentState;
    private Fortress selectedFortress;
    private List<Fortress> attackables;
    private WorldController world;

	void Awake () {
        redList = new List<GameObject>(iconAttackRed.Length);
        world = FindObjectOfType<WorldController>();
        world.AttackablesChanged += HandleAttackablesChanged;
        world.StateChanged += HandleStateChanged;
        world.FortressChanged += HandleFortressChanged;
	}
	
	void Start () {
	}

    private void OnDestroy() {
        world.AttackablesChanged -= HandleAttackablesChanged;
        world.StateChanged -= HandleStateChanged;
        world.FortressChanged -= HandleFortressChanged;
    }

    private void HandleFortressChanged(Fortress fort) {
        selectedFortress = fort;
    }

    private void HandleAttackablesChanged(List<Fortress> forts) {
        attackables = forts;
    }

    /// <summary>
    /// Relies on earlier FortressChanged and AttackablesChanged events having set selectedFortress
    /// and attackables before INVADE begins.
    /// </summary>
    private void HandleStateChanged(WorldState state) {
        currentState = state;
        if (currentState == WorldState.INVADE) {
            UpdateIcons(selectedFortress.GetEnemyNeighbors());
        }
        else {
            ResetIcon(ref redList);
        }
    }

    private void UpdateIcons(List<Fortress> neighbors) {
        ResetIcon(ref redList);
        for (int i = 0; i < neighbors.Count; i++) {
            if (attackables.Contains(neighbors[i])) {
                AssignRedIcon(neighbors[i].transform);
            }
        }
    }

    private void AssignRedIcon(Transform parent) {
        // redList.Count is the index of the next free pool entry, so the third marker uses
        // iconAttackRed[2].
        GameObject icon = iconAttackRed[redList.Count];
        redList.Add(icon);
        icon.renderer.sharedMaterial.renderQueue = icon.renderer.material.shader.renderQueue;
        icon.SetActive(true);
        // Parenting to the fortress makes the marker follow it; Vector3.back places it one unit
        // toward the camera along z.
        icon.transform.parent = parent;
        icon.transform.localPosition = Vector3.back;
    }

    /// <summary>
    /// Hiding and clearing resets the pool so the next assignment starts again at index 0.
    /// </summary>
    private void ResetIcon(ref List<GameObject> icons) {
        for (int i = 0; i < icons.Count; i++) {
            icons[i].SetActive(false);
        }
        icons.Clear();
    }
}
