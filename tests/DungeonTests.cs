using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Dungeon mode (M17-M19, B12): unlocking it, the squad, the milestone rewards, the waves and the game over.</summary>
public class DungeonTests : MenuGameTest
{
	static PlayerController Player => PlayerController.Instance;

	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

	/// <summary>A profile back from the finished tutorial, seeded before the main menu loads, its notices done.</summary>
	void MainMenu(System.Action seed = null)
	{
		Boot();
		Data.FinishTutorial();
		seed?.Invoke();
		Data.Save();
		LoadingController.LoadLevel("MainMenu");
		Run("wait 10", "tap", "wait 3", "tap", "wait 3", "tap", "wait 3", "click MainMenuEventButton", "wait 2");
	}

	void OpenSquad() => Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2", "click MainMenuButton action=SHOW_ASSEMBLE_DUNGEON", "wait 2");

	static void Unlock() => Data.UnlockStage(ZenvonixConstants.STAGES.DUNGEON);

	[Fact]
	public void DungeonUnlocksForSapphiresOrAStage4Win()
	{
		MainMenu();
		Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2", "click MainMenuButton action=SHOW_UNLOCK_DUNGEON", "wait 1",
			"click MainMenuButton action=UNLOCK_DUNGEON", "wait 1");
		Assert.False(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
		Assert.True(Find<NotEnoughJewelController>().panel.alpha > 0);

		Player.AddSapphire(10);
		Run("click NotEnoughJewelButton", "wait 1", "click MainMenuButton action=UNLOCK_DUNGEON", "wait 3");
		Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
		Assert.Equal(5, Player.Sapphire);
		Assert.Equal(MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON, Find<BattleTopController>().dungeonButton.action);
		Assert.False(Find<BattleTopController>().dungeonLock.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WinningStage4UnlocksTheDungeonOnReturn()
	{
		MainMenu(() => Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE4));
		Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
		Assert.Contains("Dungeon Mode[-] has been unlocked", Output.ToString());
		Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2");
		Assert.Equal(MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON, Find<BattleTopController>().dungeonButton.action);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MilestoneRewardIsClaimedOnceTheBestWaveReachesIt()
	{
		MainMenu(() => { Unlock(); Data.SaveDungeonBest(7); });
		OpenSquad();
		Run("click SelectUnitDungeonButton action=REWARD_SHOW", "wait 1");
		var dungeon = Find<SelectUnitDungeonController>();
		Assert.Equal(("WAVE 7", "WAVE 5"), (dungeon.currentBest.text, dungeon.bestRequirement.text));
		Assert.False(dungeon.claimBlocker.activeSelf);
		int owned = ZenvonixData.Equipments[1].Sum(e => Mathf.Max(0, Player.GetEquipAmount(e.ID)));

		Run("click SelectUnitDungeonButton action=REWARD_CLAIM", "wait 6", "click OpenBoxButton", "wait 3");
		Assert.Equal(1, Data.GetRewardDungeonIndex());
		Assert.Equal(owned + 1, ZenvonixData.Equipments[1].Sum(e => Mathf.Max(0, Player.GetEquipAmount(e.ID))));
		Assert.Equal(("Claimed", "WAVE 10"), (dungeon.rewardLabels[0].text, dungeon.bestRequirement.text));
		// The next one waits for wave 10.
		Assert.True(dungeon.claimBlocker.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>What a won battle does to the wave (InGameInputController.BattleOver).</summary>
	static void Won(DungeonController dungeon, int battles)
	{
		for (int i = 0; i < battles; i++)
			typeof(DungeonController).GetMethod("HandleBattleOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dungeon, new object[] { true });
	}

	[Fact]
	public void WavesBringFourFoesAndABossEveryFifthWithRisingModifiers()
	{
		SceneTable.Register();
		new GameObject("data").AddComponent<ZenvonixData>();
		var dungeon = DungeonController.Instance;
		var wave = DungeonController.GetEnemies();
		Assert.Equal(1, DungeonController.Wave);
		Assert.False(DungeonController.RandomizeField());
		Assert.Equal(6, wave.Count);
		Assert.All(wave.Take(4), e => Assert.Contains(e.Key.ID, new[] { 1, 2, 3, 4, 17, 19 }));
		Assert.All(wave.Skip(4), e => Assert.Null(e.Key));
		var h = wave[0].Value;
		Assert.Equal((0.65f, 0.7f, 0.75f, 0.7f), (h.Health, h.Damage, h.Acc, h.Eva));

		Won(dungeon, 4);
		Assert.True(DungeonController.RandomizeField());
		Assert.Equal(99, Communicator.CurrentRegion);
		wave = DungeonController.GetEnemies();
		Assert.Contains(wave[0].Key.ID, new[] { 18, 20, 21, 27 });
		Assert.All(wave.Skip(1), e => Assert.Null(e.Key));
		h = wave[0].Value;
		Assert.Equal((1.04f, 1.12f, 1f, 1.04f), (h.Health, h.Damage, h.Acc, h.Eva), new ModifierComparer());

		Won(dungeon, 6);
		Assert.Equal(11, DungeonController.Wave);
		wave = DungeonController.GetEnemies();
		Assert.All(wave.Take(4), e => Assert.InRange(e.Key.ID, 1, 8));
		h = wave[0].Value;
		Assert.Equal((0.75f, 1f, 0.88f, 0.8f), (h.Health, h.Damage, h.Acc, h.Eva), new ModifierComparer());
		Assert.Equal(new System.Collections.Generic.KeyValuePair<int, int>(46, 30), DungeonController.CalculateRewards());
	}

	class ModifierComparer : System.Collections.Generic.IEqualityComparer<(float, float, float, float)>
	{
		static bool Near(float a, float b) => Mathf.Abs(a - b) < 0.0001f;
		public bool Equals((float, float, float, float) a, (float, float, float, float) b) =>
			Near(a.Item1, b.Item1) && Near(a.Item2, b.Item2) && Near(a.Item3, b.Item3) && Near(a.Item4, b.Item4);
		public int GetHashCode((float, float, float, float) a) => 0;
	}
}
