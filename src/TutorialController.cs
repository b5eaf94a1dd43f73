using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Runs the tutorial modules of the current scene in moduleID order. The saved progress is the id
/// after the last finished module, so the next scene's Begin picks up from there.
/// </summary>
public static class TutorialController
{
	/* class variables */
	public static event Action<int> ModuleChanged;

	private static int current = -1;

	/// <summary>
	/// Does nothing once the tutorial is finished.
	/// </summary>
	public static void Begin()
	{
		if (Data.IsFinishedTutorial()) return;

		TutorialModule.Finished -= HandleFinished;
		TutorialModule.Finished += HandleFinished;
		ChangeModule(ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL, 0));
	}

	private static void HandleFinished(int module)
	{
		if (module != current) return;

		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, module + 1);
		ObscuredPrefs.Save();
		ChangeModule(module + 1);
	}

	/// <summary>
	/// Raises the first module of the scene whose id is at least from; with none, nothing runs.
	/// </summary>
	private static void ChangeModule(int from)
	{
		current = -1;
		TutorialModule[] modules = GameObject.FindObjectsOfType<TutorialModule>();
		for (int i = 0; i < modules.Length; i++)
		{
			int id = modules[i].moduleID;
			if (id >= from && (current < 0 || id < current)) current = id;
		}

		if (current >= 0 && ModuleChanged != null) ModuleChanged(current);
	}
}
