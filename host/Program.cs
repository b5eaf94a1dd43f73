// The start: does the engine's part (loads scene SplashSetup, runs frames) and reads the player's commands from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		var console = new GameConsole(Console.Out);
		console.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!console.Execute(line)) break;
		}
		return 0;
	}
}
