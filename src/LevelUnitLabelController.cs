/*
 * Drives a fixed set of LevelUnitLabel instances from world events. It records the current state,
 * selected fortress and attackable list as they arrive. In NORMAL state a selection during the
 * player's turn labels just that fortress. INVADE labels the selected fortress's attackable enemy
 * neighbors plus the selection itself, and ATTACK hides every label. The static Show and Hide work
 * through the instance assigned in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUnitLabelController : MonoBehaviour
{
    public LevelUnitLabel[] labels;

    static LevelUnitLabelController instance;
    public static LevelUnitLabelController Instance
    {
        get { return instance; }
    }

    private Fortress selected;
    private WorldController.STATE cState;
    private List<Fortress> attackables;

	void Start ()
    {
        instance = this;

        WorldController.Instance.StateChanged += HandleStateChanged;
        WorldController.Instance.FortressChanged += HandleFortressChanged;
        WorldController.Instance.AttackablesChanged += HandleAttackablesChanged;
	}

    void OnDestroy()
    {
        instance = null;

        WorldController.Instance.StateChanged -= HandleStateChanged;
        WorldController.Instance.FortressChanged -= HandleFortressChanged;
        WorldController.Instance.AttackablesChanged -= HandleAttackablesChanged;
    }

    void HandleAttackablesChanged(List<Fortress> obj)
    {
        attackables = obj;
    }

    void HandleFortressChanged(Fortress obj)
    {
        selected = obj;

        // Other states only record the selection; their labels come from HandleStateChanged.
        switch (cState)
        {
            case WorldController.STATE.NORMAL:
                if (selected != null && WorldController.Instance.IsPlayerTurn)
                {
                    List<Fortress> arr = new List<Fortress>();
                    arr.Add(selected);
                    Show(arr);
                }
                else
                {
                    Hide();
                }
                break;
        }
    }

    void HandleStateChanged(WorldController.STATE obj)
    {
        cState = obj;

        switch (obj)
        {
            case WorldController.STATE.NORMAL:
                break;

            case WorldController.STATE.INVADE:

                // Needs a selection and an attackables list to have arrived earlier; the selected
                // fortress is added last, so it takes the last filled label.
                List<Fortress> withAttackables = new List<Fortress>();

                List<Fortress> enemies = selected.GetEnemyNeighbors();
                for (int i = 0; i < enemies.Count; i++)
                { 
                    if (attackables.Contains(enemies[i]))
                    {
                        withAttackables.Add(enemies[i]);
                    }
                }

                withAttackables.Add(selected);

                Show(withAttackables);
            break;

            case WorldController.STATE.ATTACK:
                Hide();
            break;
        }
    }

	public static void Show(List<Fortress> forts)
    {
        // Fills labels in list order and hides the rest; e.g. 5 labels and 3 fortresses show
        // labels 0–2 and hide 3–4, while fortresses beyond the label count get none.
        for (int i = 0; i < instance.labels.Length; i++)
        {
            if (i >= forts.Count)
            {
                instance.labels[i].Hide();
            }
            else
            {
                instance.labels[i].Show(forts[i]);
            }
        }
    }
		
	public static void Hide()
	{
        for (int i = 0; i < instance.labels.Length; i++)
        {
            instance.labels[i].Hide();
        }
	}
}
