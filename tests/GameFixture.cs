using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh save folder and a reset engine, with the host's scene tables.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter Output = new StringWriter();
	protected GameConsole Console;

	protected GameTest()
	{
		Directory.CreateDirectory(SaveDir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
		Engine.Reset();
		UnityEngine.Random.InitState(1234);
		Console = new GameConsole(Output);
	}

	/// <summary>Starts the game as the host does and runs the commands, one a line.</summary>
	protected void Run(params string[] commands)
	{
		foreach (var c in commands) Console.Execute(c);
	}

	/// <summary>Runs the commands and gives what they printed.</summary>
	protected string Printed(params string[] commands)
	{
		int start = Output.ToString().Length;
		Run(commands);
		return Output.ToString().Substring(start);
	}

	/// <summary>Runs the commands and counts the clicks refused among them.</summary>
	protected int Refused(params string[] commands) => Printed(commands).Split("does not take the click").Length - 1;

	protected static WorldController World => WorldController.Instance;

	/// <summary>Boots, saves a campaign start as the map menu does and loads WorldMap1, up to the player's first turn unless toFirstTurn is false.</summary>
	protected void StartWorld(ZenvonixConstants.STAGES stage = ZenvonixConstants.STAGES.STAGE4, bool tutorialDone = true, bool toFirstTurn = true)
	{
		Console.Start();
		if (tutorialDone) Data.FinishTutorial();
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_TACTICS_QUEST, true);
		Data.DeleteCampaignData();
		Data.SaveLastStage(stage);
		Data.SaveCampaignHero(0, 9);
		Data.SaveCampaignHero(1, 12);
		Data.Save();
		Engine.LoadScene("WorldMap1");
		if (toFirstTurn) Assert.True(Engine.RunUntil(() => World.IsLoaded && World.IsPlayerTurn && World.EnableInput, 30), Output + string.Join("\n", Engine.Errors));
	}

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}
}
