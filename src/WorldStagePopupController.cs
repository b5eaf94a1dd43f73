/*
 * Picks which stage popup to run from saved stage data and returns its Coroutine so a caller can
 * yield on it, or null when nothing applies. Regular popups are indexed by Data.GetLastStage(),
 * defeat popups by a stage index the caller supplies, and the duelist popup depends on STAGE4
 * victories.
 */
using UnityEngine;

public class WorldStagePopupController : MonoBehaviour
{
	public PopupNotifModule[] popups;
	public PopupNotifModule[] defeatedPopups;

	public WorldStageDuelistPopup duelist;

	private void Start()
	{
	}

	//duelist popup
	public Coroutine CheckDuelist(bool hide)
	{
		// The duelist popup runs only after at least one STAGE4 victory, and only while
		// Data.LoadDuelist() is false.
		if(Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE4) > 0 && !Data.LoadDuelist())
		{
			return duelist.Trigger(hide);
		}
		return null;
	}

	//generic popup
	public bool PopUpAvailable()
	{
        var lastStage = Data.GetLastStage();
		if(lastStage < 0)
		{
			return false;
		}
		// This is a bounds check: with 5 popups, lastStage 4 passes (5 > 5 is false) and lastStage
		// 5 returns false.
		if(lastStage + 1 > popups.Length)
		{
			return false;
		}

        ZenvonixConstants.STAGES stg = (ZenvonixConstants.STAGES)lastStage;
        // Unlike CheckPopup, this does not check the array slot for null, so it can return true
        // when CheckPopup would return null.
        return Data.ShouldShowPopupStage(stg);
	}
	public Coroutine CheckPopup()
	{
        int lastStage = Data.GetLastStage();

		if(lastStage < 0)
		{
			return null;
		}
		if(lastStage + 1 > popups.Length)
		{
			return null;
		}

        ZenvonixConstants.STAGES stg = (ZenvonixConstants.STAGES)lastStage;
        if(Data.ShouldShowPopupStage(stg))
        {
            // Null slots are allowed and mean the stage has no popup.
            if(popups[lastStage] != null)
            {
                return popups[lastStage].Trigger();
            }
        }

		return null;
	}

	public bool DefeatedAvailable(int stage)
	{
		if(stage < 0)
		{
			return false;
		}
		if(stage + 1 > defeatedPopups.Length)
		{
			return false;
		}

		// Only the index range is checked here; a null slot still counts as available.
		return true;
	}
	public Coroutine CheckDefeatedPopup(int stage)
	{
		if(stage < 0)
		{
			return null;
		}
		if(stage + 1 > defeatedPopups.Length)
		{
			return null;
		}

		if(defeatedPopups[stage] != null)
		{
			return defeatedPopups[stage].Trigger();
		}
		return null;
	}
}
