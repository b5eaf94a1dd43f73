using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests : GameTest
{
	readonly ITestOutputHelper log;
	public BattleTests(ITestOutputHelper log) { this.log = log; }

	static InGameInputController Ctl => InGameInputController.Instance;
	InGameInputController.STATE state = InGameInputController.STATE.BATTLE;

	void StartBattle(Action setup, bool tutorial = false)
	{
		Console.Start();
		if (!tutorial) Data.FinishTutorial();
		Communicator.Mode = Communicator.GameMode.Campaign;
		(Communicator.FortressType, Communicator.FortressLevel, Communicator.IsAttacking) = (FORTRESS_TYPE.GOLD, 1, true);
		(Communicator.FortressIndex, Communicator.FortressIndexAttacker, Communicator.CurrentWeather, Communicator.CurrentRegion) = (2, 1, 0, 1);
		Communicator.SetAllyHeroPair(new HeroPair(), new HeroPair());
		Communicator.SetEnemyHeroPair(new HeroPair(), new HeroPair());
		Communicator.Items = new Dictionary<int, int> { { 1, 2 } };
		Communicator.Allies = new List<Character> { new Character(1, 5), new Character(2, 5), new Character(3, 5), new Character(4, 5), new Character(5, 5), null };
		Communicator.Enemies = new List<Character> { new Character(1, 3), new Character(2, 3), new Character(3, 3), new Character(4, 3), null, null };
		setup?.Invoke();
		Engine.LoadScene("BattleSimulator");
		Ctl.StateChanged += s => state = s;
		Assert.True(Engine.RunUntil(() => state == InGameInputController.STATE.NONE, 30));
	}

	[Fact]
	public void Explore()
	{
		var t0 = DateTime.Now;
		StartBattle(null);
		log.WriteLine("started " + (DateTime.Now - t0) + " frames " + Time.frameCount);
		Run("tap InGameCharacter isEnemy=False", "click ButtonAttack");
		log.WriteLine("state " + state + " sel " + Ctl.SelectedCharacter?.name);
		Run("tap InGameCharacter isEnemy=True");
		Engine.RunUntil(() => state == InGameInputController.STATE.NONE, 30);
		log.WriteLine(string.Join(" ", Ctl.enemies.Select(e => e.Health)));
		Run("click ButtonSkip");
		Engine.RunUntil(() => state == InGameInputController.STATE.NONE, 60);
		log.WriteLine(string.Join(" ", Ctl.allies.Select(e => e.Health)));
		log.WriteLine("done " + (DateTime.Now - t0) + " frames " + Time.frameCount + " errors " + Engine.Errors.Count);
		foreach (var e in Engine.Errors.Take(3)) log.WriteLine(e.ToString());
		log.WriteLine(Output.ToString());
	}
}
