/*
 * Queues new-map, new-unit and new-mode notifications and plays them one after another once
 * loading ends. Playback starts only after every Coroutine added through AddRoutines has finished.
 * Waits are coroutines that are already running, while notification routines are kept as
 * IEnumerators and started one at a time, so each finishes before the next begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuNotifController : MonoBehaviour
{
    private NewMapNotifController newMap;
    private NewUnitNotifController newUnit;
    private NewModeNotifController newMode;

    private List<IEnumerator> routines;
    private List<Coroutine> waits;

    private bool isRunning;

    void Awake()
    {
        waits = new List<Coroutine>();
        routines = new List<IEnumerator>();

        newMap = FindObjectOfType<NewMapNotifController>();
        newUnit = FindObjectOfType<NewUnitNotifController>();
        newMode = FindObjectOfType<NewModeNotifController>();
    }

    void Start()
    {
        if (Data.IsFinishedTutorial())
        {
            
        }
    }

    public void AddRoutines(Coroutine routine)
    {
        waits.Add(routine);
    }

    public Coroutine CheckAndShowNotif()
    {
        CheckNewMap();

        CheckNewUnit();

        CheckNewMode();

        return StartRoutines();
    }

    private void CheckNewMap()
    {
        string str = Data.LoadLastUnlockedMap();

        if (str == string.Empty)
        {
            return;
        }

        // The stored value is a '|'-separated list of stage numbers; for example, "3|5" queues
        // notifications for stages 3 and 5 in that order. A non-numeric piece makes int.Parse
        // throw.
        string[] strs = str.Split(new char[] { '|' });
        for (int i = 0; i < strs.Length; i++)
        {
            routines.Add(newMap.StartTrigger((ZenvonixConstants.STAGES)(int.Parse(strs[i]))));
        }

        // Cleared after queuing, so the same maps are not announced on the next check.
        Data.ClearUnlockedMap();
    }

    private void CheckNewUnit()
    {
        foreach (KeyValuePair<int, string> kvp in ZenvonixConstants.DATA_UNLOCKED_UNIT)
        {
            int unitID = kvp.Key;
            if (Data.IsUnitUnlockedShouldBeShown(unitID))
            {
                routines.Add(newUnit.StartTrigger(unitID));
            }
        }
    }

    private void CheckNewMode()
    {
        if (PlayerController.Instance.GetRank() >= 4 && !Data.LoadPVPUnlock())
        {
            routines.Add(newMode.StartTrigger());
        }
    }

    private Coroutine StartRoutines()
    {
        // If RunRoutines is already running, this returns null; routines added meanwhile are still
        // picked up from the shared list by the running loop if it has not yet emptied it.
        return routines != null && !isRunning ? StartCoroutine(RunRoutines()) : null; 
    }

    private IEnumerator RunRoutines()
    {
        isRunning = true;
        while (LoadingController.IsLoading)
        {
            yield return null;
        }

        while (waits.Count > 0)
        {
            // Items are removed only after they finish, so a list that grows while waiting is
            // emptied too.
            yield return waits[0];

            waits.RemoveAt(0);
        }

        while (routines.Count > 0)
        {
            yield return StartCoroutine(routines[0]);

            routines.RemoveAt(0);
        }

        isRunning = false;
    }
}
