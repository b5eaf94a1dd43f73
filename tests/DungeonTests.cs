/*
 * Tests dungeon mode at two levels: through the menus and the battle scene by scripted clicks, and
 * directly against DungeonController's static wave state. MainMenu builds a post-tutorial profile,
 * runs an optional seed on the save before the menu loads, and taps past what the menu shows
 * first. OpenSquad opens the squad screen, and BeginWithSquad picks six units, starts the battle
 * and follows InGameInputController's state through its StateChanged event. ClearWave, Fall and
 * Revive each drive one step of a run and wait for the state it leads to. They depend on the state
 * field and the subscription that BeginWithSquad sets up, so they must be called after it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Dungeon mode: unlocking it, the squad, the milestone rewards, the waves and the game over.</summary>
public class DungeonTests : MenuGameTest
{
	static PlayerController Player => PlayerController.Instance;

	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

	/// <summary>A profile back from the finished tutorial, seeded before the main menu loads, its notices done.</summary>
	void MainMenu(System.Action seed = null)
	{
		Boot();
		Data.FinishTutorial();
		// The seed runs after FinishTutorial and before Save, so its changes reach the stored
		// profile that the menu then loads.
		seed?.Invoke();
		Data.Save();
		LoadingController.LoadLevel("MainMenu");
		// The taps and the final click step past the notices and the event panel that the reloaded
		// menu shows before it takes menu clicks.
		Run("wait 10", "tap", "wait 3", "tap", "wait 3", "tap", "wait 3", "click MainMenuEventButton", "wait 2");
	}

	void OpenSquad() => Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2", "click MainMenuButton action=SHOW_ASSEMBLE_DUNGEON", "wait 2");

	static void Unlock() => Data.UnlockStage(ZenvonixConstants.STAGES.DUNGEON);

	[Fact]
	public void DungeonUnlocksForSapphiresOrAStage4Win()
	{
		MainMenu();
		Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2");
		// Locked, the dungeon button offers the unlock, not the squad.
		Assert.Contains("no MainMenuButton action=SHOW_ASSEMBLE_DUNGEON here", Printed("click MainMenuButton action=SHOW_ASSEMBLE_DUNGEON"));
		// With the starting 30 sapphires the unlock is refused and the not-enough panel opens
		// instead.
		Run("click MainMenuButton action=SHOW_UNLOCK_DUNGEON", "wait 1", "click MainMenuButton action=UNLOCK_DUNGEON", "wait 1");
		Assert.False(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
		Assert.True(Find<NotEnoughJewelController>().panel.alpha > 0);

		Player.AddSapphire(10);
		Run("click NotEnoughJewelButton", "wait 1", "click MainMenuButton action=UNLOCK_DUNGEON", "wait 3");
		Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
		// After 10 more sapphires the unlock succeeds and leaves 5, so it costs 35 (30 + 10 - 35 =
		// 5).
		Assert.Equal(5, Player.Sapphire);
		// Once the dungeon is unlocked, its button's action switches to opening the squad and its
		// lock icon hides.
		Assert.Equal(MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON, Find<BattleTopController>().dungeonButton.action);
		Assert.False(Find<BattleTopController>().dungeonLock.activeSelf);
		// The prompt has closed: no second unlock.
		Assert.Contains("does not take the click", Printed("click MainMenuButton action=UNLOCK_DUNGEON"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WinningStage4UnlocksTheDungeonOnReturn()
	{
		// A stage-4 victory recorded in the seed unlocks the dungeon as the menu comes up, and the
		// unlock notice is printed. The notice is dismissed before the battle menu is opened.
		MainMenu(() => Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE4));
		Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
		Assert.Contains("Dungeon Mode[-] has been unlocked", Output.ToString());
		Run("click NewUnitNotifButton", "wait 2", "click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2");
		Assert.Equal(MainMenuButton.ACTION.SHOW_ASSEMBLE_DUNGEON, Find<BattleTopController>().dungeonButton.action);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MilestoneRewardIsClaimedOnceTheBestWaveReachesIt()
	{
		// A best of wave 7 passes the first milestone, which needs wave 5, so the claim is open at
		// once.
		MainMenu(() => { Unlock(); Data.SaveDungeonBest(7); });
		OpenSquad();
		Run("click SelectUnitDungeonButton action=REWARD_SHOW", "wait 1");
		var dungeon = Find<SelectUnitDungeonController>();
		Assert.Equal(("WAVE 7", "WAVE 5"), (dungeon.currentBest.text, dungeon.bestRequirement.text));
		Assert.False(dungeon.claimBlocker.activeSelf);
		// Sums the owned items of Equipments[1], taking counts below zero as zero, so the claim's
		// reward shows up as exactly one more.
		int owned = ZenvonixData.Equipments[1].Sum(e => Mathf.Max(0, Player.GetEquipAmount(e.ID)));

		Run("click SelectUnitDungeonButton action=REWARD_CLAIM", "wait 6", "click OpenBoxButton", "wait 3");
		// Claiming moves the reward index from 0 to 1, labels the first reward Claimed and raises
		// the requirement to wave 10, which a best of 7 has not reached.
		Assert.Equal(1, Data.GetRewardDungeonIndex());
		Assert.Equal(owned + 1, ZenvonixData.Equipments[1].Sum(e => Mathf.Max(0, Player.GetEquipAmount(e.ID))));
		Assert.Equal(("Claimed", "WAVE 10"), (dungeon.rewardLabels[0].text, dungeon.bestRequirement.text));
		// The next one waits for wave 10.
		Assert.True(dungeon.claimBlocker.activeSelf);
		Assert.Contains("does not take the click", Printed("click SelectUnitDungeonButton action=REWARD_CLAIM"));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>What a won battle does to the wave (InGameInputController.BattleOver).</summary>
	static void Won(DungeonController dungeon, int battles)
	{
		// Calls the private HandleBattleOver with true by reflection, once per battle. Each call
		// advances the wave by one, as the counts below show: 4 wins take wave 1 to 5, and 6 more
		// take it to 11.
		for (int i = 0; i < battles; i++)
			typeof(DungeonController).GetMethod("HandleBattleOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dungeon, new object[] { true });
	}

	[Fact]
	public void WavesBringFourFoesAndABossEveryFifthWithRisingModifiers()
	{
		// Only the scene table and a ZenvonixData object are set up, so DungeonController's
		// statics are checked without any battle scene.
		SceneTable.Register();
		new GameObject("data").AddComponent<ZenvonixData>();
		var dungeon = DungeonController.Instance;
		var wave = DungeonController.GetEnemies();
		Assert.Equal(1, DungeonController.Wave);
		Assert.False(DungeonController.RandomizeField());
		// Wave 1 has six slots: four foes drawn from ids 1-4, 17 and 19, and two empty slots. Its
		// field is not randomized, and its modifiers are health 0.65, damage 0.7, accuracy 0.75
		// and evasion 0.7.
		Assert.Equal(6, wave.Count);
		Assert.All(wave.Take(4), e => Assert.Contains(e.Key.ID, new[] { 1, 2, 3, 4, 17, 19 }));
		Assert.All(wave.Skip(4), e => Assert.Null(e.Key));
		Assert.Equal((0.65, 0.7, 0.75, 0.7), Mods(wave[0].Value));

		Won(dungeon, 4);
		// Wave 5 is a boss wave: a randomized field, region 99, a single foe from ids 18, 20, 21
		// or 27, and modifiers at or above 1.
		Assert.True(DungeonController.RandomizeField());
		Assert.Equal(99, Communicator.CurrentRegion);
		wave = DungeonController.GetEnemies();
		Assert.Contains(wave[0].Key.ID, new[] { 18, 20, 21, 27 });
		Assert.All(wave.Skip(1), e => Assert.Null(e.Key));
		Assert.Equal((1.04, 1.12, 1, 1.04), Mods(wave[0].Value));

		Won(dungeon, 6);
		// Wave 11 again brings four foes, now from ids 1-8 and with higher modifiers than wave 1.
		// CalculateRewards gives the pair 46 and 30.
		Assert.Equal(11, DungeonController.Wave);
		wave = DungeonController.GetEnemies();
		Assert.All(wave.Take(4), e => Assert.InRange(e.Key.ID, 1, 8));
		Assert.Equal((0.75, 1, 0.88, 0.8), Mods(wave[0].Value));
		Assert.Equal(new System.Collections.Generic.KeyValuePair<int, int>(46, 30), DungeonController.CalculateRewards());
	}

	/// <summary>A foe's health, damage, accuracy and evasion modifiers.</summary>
	static (double, double, double, double) Mods(IngameHandicap h) =>
		(System.Math.Round(h.Health, 3), System.Math.Round(h.Damage, 3), System.Math.Round(h.Acc, 3), System.Math.Round(h.Eva, 3));

	static InGameInputController Battle => InGameInputController.Instance;
	/// <summary>
	/// The last state the battle reported through StateChanged; WaitIdle, ClearWave and the tests
	/// poll it.
	/// </summary>
	InGameInputController.STATE state;

	/// <summary>From the squad panel: six units picked, BEGIN, up to the player's first turn in wave 1.</summary>
	void BeginWithSquad()
	{
		var dungeon = Find<SelectUnitDungeonController>();
		foreach (var id in new[] { 1, 2, 3, 4, 9, 12 })
		{
			// The disabler stays up while fewer than six units are picked and goes away with the
			// sixth.
			Assert.True(dungeon.disabler.activeSelf);
			Run("click SelectUnitDungeonItem unitID=" + id);
		}
		Assert.False(dungeon.disabler.activeSelf);
		Run("click SelectUnitDungeonButton action=BEGIN");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 30), Output.ToString());
		// The field is set to BATTLE before subscribing, so WaitIdle cannot pass on a value left
		// over from before the battle; the handler then records every change.
		state = InGameInputController.STATE.BATTLE;
		Battle.StateChanged += s => state = s;
		WaitIdle();
	}

	/// <summary>
	/// Steps the engine until the battle reports NONE, the player's idle turn. On timeout it fails
	/// with the current state and the console output.
	/// </summary>
	void WaitIdle(float seconds = 60) =>
		Assert.True(Engine.RunUntil(() => state == InGameInputController.STATE.NONE, seconds), "state " + state + "\n" + Output);

	[Fact]
	public void SixUnitsBeginTheDungeonWithItsItemKit()
	{
		// Units 5 to 8 are marked as shown before the menu loads, so the squad screen lists them
		// with the rest.
		MainMenu(() => { Unlock(); foreach (var id in new[] { 5, 6, 7, 8 }) Data.SaveUnlockedUnitShown(id); });
		// From the battle menu, the squad screen takes no pick until it is open.
		Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2");
		Assert.Contains("does not take the click", Printed("click SelectUnitDungeonItem unitID=1"));
		Run("click MainMenuButton action=SHOW_ASSEMBLE_DUNGEON", "wait 2", "click SelectUnitDungeonButton action=HELP", "wait 1", "tap", "wait 1", "tap", "wait 2");
		Assert.False(Data.ShouldShowDungeonInfo()); // the help was read to its end
		// All eight units and both heroes are listed, each on the screen.
		Assert.All(Object.FindObjectsOfType<SelectUnitDungeonItem>(), item => Assert.True(UICamera.CanClick(item.gameObject), item.name));
		Assert.Equal(10, Object.FindObjectsOfType<SelectUnitDungeonItem>().Length);
		BeginWithSquad();

		// The battle starts in dungeon mode with the six picks in pick order, each at level 5,
		// against four foes. The item kit has 11 entries, and the sword's 5 uses match the
		// inventory button's label.
		Assert.True(Communicator.IsDungeon);
		Assert.Equal(new[] { 1, 2, 3, 4, 9, 12 }, Battle.allies.Select(a => a.BaseChar.ID));
		Assert.All(Battle.allies, a => Assert.Equal(5, a.BaseChar.Level));
		Assert.Equal(4, Battle.enemies.Count(e => e.IsExist));
		Assert.Equal(1, DungeonController.Wave);
		Assert.Equal(11, Communicator.Items.Count);
		Assert.Equal(5, Communicator.Items[(int)ZenvonixConstants.EQUIPMENT.SWORD]);
		Assert.Equal("5", Find<ButtonShowInventory>().usesLeft.text);
		Assert.Empty(Engine.Errors);
	}

	static DungeonGameOverController GameOver => Find<DungeonGameOverController>();

	/// <summary>The wave's foes fall and the turn ends: the wave is won and the next one comes in.</summary>
	void ClearWave()
	{
		int wave = DungeonController.Wave;
		// Every living foe loses its full health before the skip ends the turn. The wait holds
		// until the wave count has gone up by exactly one and the player is idle again.
		foreach (var e in Battle.enemies.Where(e => e.IsExist && !e.IsDead)) e.ReduceHealth(e.Health);
		Run("click ButtonSkip");
		Assert.True(Engine.RunUntil(() => DungeonController.Wave == wave + 1 && state == InGameInputController.STATE.NONE, 60), Output.ToString());
	}

	/// <summary>The squad falls (the last one to poison in the upkeep): the revive offer comes up.</summary>
	void Fall()
	{
		var alive = Battle.allies.Where(a => a.IsExist && !a.IsDead).ToList();
		foreach (var a in alive.Skip(1)) a.ReduceHealth(a.Health);
		// Every other living ally dies outright. The first is cut to exactly 1 health, which
		// poison of 1 then removes during the upkeep after the skip.
		alive[0].ReduceHealth(alive[0].Health - 1);
		alive[0].ApplyPoison(1);
		Run("click ButtonSkip");
		// The wait ends only once the revive panel is active and fully faded in, so the clicks
		// that follow land on it.
		Assert.True(Engine.RunUntil(() => GameOver.revivePanel.gameObject.activeSelf && GameOver.revivePanel.alpha == 1, 60), Output.ToString());
	}

	void Revive()
	{
		Run("click DungeonGameOverButton action=REVIVE");
		WaitIdle();
		// A revive restores every ally to full health before play resumes.
		Assert.All(Battle.allies, a => Assert.Equal(a.MaxHealth, a.Health));
	}

	[Fact]
	public void WavesPayTheirRewardsAndTheGameOverOffersARevive()
	{
		MainMenu(Unlock);
		OpenSquad();
		BeginWithSquad();
		// No revive before the squad falls.
		Assert.Contains("does not take the click", Printed("click DungeonGameOverButton action=REVIVE"));
		var knight = Battle.allies[0];
		// The knight is damaged and drained of AP first, so the between-wave recovery can be
		// measured. After the wave, its health is the damaged value plus DUNGEON_HP_RECOVER, and
		// its AP is its regeneration plus DUNGEON_AP_RECOVER.
		knight.ReduceHealth(100);
		knight.ReduceAP(knight.AP);
		int hp = knight.Health;
		ClearWave();
		Assert.Equal(hp + ZenvonixConstants.DUNGEON_HP_RECOVER, knight.Health);
		Assert.Equal(knight.APRegen + ZenvonixConstants.DUNGEON_AP_RECOVER, knight.AP);
		// Wave 1 pays 2 EXP and no emeralds.
		Assert.Equal((300, 2), (Player.Emerald, Player.EXP));
		// Waves 2 to 5 raise EXP from 2 to 18. That is 16, of which the boss's 10 leaves 6 for
		// waves 2 to 4, 2 each, while emeralds rise only by the boss's 10.
		for (int i = 0; i < 4; i++) ClearWave();
		// Wave 5's boss paid 10 EXP and 10 emeralds.
		Assert.Equal((310, 18), (Player.Emerald, Player.EXP));

		Fall();
		// The first revive asks 20 of the 310 owned. Paying leaves 290, and the next fall asks 40.
		Assert.Equal(("20", "310"), (GameOver.reviveCost.text, GameOver.ownedJewel.text));
		Revive();
		Assert.Equal(290, Player.Emerald);
		Fall();
		Assert.Equal("40", GameOver.reviveCost.text);
		// The store never pays by itself; a completed purchase of the pack adds 500.
		Run("click DungeonGameOverButton action=BUY_JEWEL");
		// The purchase button alone leaves the balance at 290. Completing the emerald1 purchase
		// makes it 790, and the owned label on the open game over follows.
		Assert.Equal(290, Player.Emerald);
		AzureIAP.CompletePurchase("emerald1");
		Assert.Equal((790, "790"), (Player.Emerald, GameOver.ownedJewel.text));

		Run("click DungeonGameOverButton action=SHOW_GAMEOVER", "wait 5");
		// The game over reports a score of 5, the waves cleared, a best of 5, and the 10 emeralds
		// and 18 EXP already earned. The new best is saved.
		Assert.Equal(("5", "5", "10", "18"), (GameOver.score.text, GameOver.best.text, GameOver.jewelValue.text, GameOver.expValue.text));
		Assert.Equal(5, Data.LoadDungeonBest());
		Assert.True(GameOver.okButton.enabled);
		Run("click DungeonGameOverButton action=MAIN_MENU");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "MainMenu", 30));
		// Back in the main menu the balances are unchanged.
		Assert.Equal((790, 18), (Player.Emerald, Player.EXP));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RevivesCostMoreEachTimeUpTo350AndNeedTheEmeralds()
	{
		MainMenu(Unlock);
		OpenSquad();
		BeginWithSquad();
		// 700 more emeralds make 1000, since the falls come during wave 1 before any pay.
		Player.AddEmerald(700);
		// The six revives cost 20 + 40 + 70 + 100 + 150 + 350 = 730, which leaves 270.
		foreach (var cost in new[] { 20, 40, 70, 100, 150, 350 })
		{
			Fall();
			Assert.Equal(cost.ToString(), GameOver.reviveCost.text);
			int owned = Player.Emerald;
			Revive();
			Assert.Equal(owned - cost, Player.Emerald);
		}
		Fall();
		// The cost stays at 350, which 270 cannot pay. The cost is shown red without the blink,
		// and the revive click ends the run in RESULT with the balance untouched.
		Assert.Equal("350", GameOver.reviveCost.text);
		Assert.True(GameOver.redder.activeSelf && !GameOver.blinker.activeSelf);
		Run("click DungeonGameOverButton action=REVIVE", "wait 3");
		Assert.Equal(270, Player.Emerald);
		Assert.Equal(InGameInputController.STATE.RESULT, state);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RetreatingEndsTheRunAndABestWaveIsNotLowered()
	{
		MainMenu(() => { Unlock(); Data.SaveDungeonBest(12); });
		OpenSquad();
		BeginWithSquad();
		ClearWave();
		Run("click ConfirmRetreatButton action=SHOW", "wait 1", "click ConfirmRetreatButton action=RETREAT", "wait 5");
		// The run's score of 1 does not replace the stored best of 12. The game over shows 0
		// emeralds and 2 EXP, wave 1's pay.
		Assert.Equal(("1", "12", "0", "2"), (GameOver.score.text, GameOver.best.text, GameOver.jewelValue.text, GameOver.expValue.text));
		Assert.Equal(12, Data.LoadDungeonBest());
		// The game over shows the rewards the waves already paid, and pays nothing more.
		Assert.Equal((300, 2), (Player.Emerald, Player.EXP));
		Assert.Empty(Engine.Errors);
	}
}
