using System;
using System.IO;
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

	public void Dispose()
	{
		Engine.Reset();
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", null);
		try { Directory.Delete(SaveDir, true); } catch (IOException) { }
	}
}
