using System;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>PVP on the Parse stand-in: profiles are save folders that share one store.</summary>
public class PvpTests : MenuGameTest, IDisposable
{
	static PlayerController Player => PlayerController.Instance;

	static int Owned => ZenvonixData.EquipmentDictionary.Keys.Sum(id => Math.Max(0, Player.GetEquipAmount(id)));

	static PVPController Pvp => Object.FindObjectOfType<PVPController>();

	public PvpTests()
	{
		Environment.SetEnvironmentVariable("PARSE_STORE", Path.Combine(SaveDir, "store.json"));
	}

	public new void Dispose()
	{
		ParseCloud.Offline = false;
		ParseUser.LogOut();
		Environment.SetEnvironmentVariable("PARSE_STORE", null);
		base.Dispose();
	}

	/// <summary>A profile of its own save folder, back from the finished tutorial at rank 4, its notices seen.</summary>
	void Profile(string name, Action seed = null)
	{
		Assert.Empty(Engine.Errors);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", Path.Combine(SaveDir, name));
		Engine.Reset();
		Boot();
		Data.FinishTutorial();
		Player.AddExp(300);
		seed?.Invoke();
		Data.Save();
		LoadingController.LoadLevel("MainMenu");
		Run("wait 10", "tap", "wait 3", "tap", "wait 3", "click MainMenuEventButton", "wait 2");
	}

	/// <summary>Opens PVP; a new player types the team name and confirms it.</summary>
	void Enter(string team = null)
	{
		Run("click MainMenuButton action=PVP_SHOW", "wait 2");
		if (team != null) { Press("PromptName"); Run("answer " + team, "click PVPConfirmTeamButton", "wait 3"); }
	}

	/// <summary>The main menu loaded again, and PVP opened with a new log-in.</summary>
	void Reopen()
	{
		LoadingController.LoadLevel("MainMenu");
		Run("wait 10");
		Enter();
	}

	/// <summary>A battle's result as the battle leaves it: sent on to the server at the next log-in.</summary>
	static Action Result(int result, int rivalPower) => () => { Data.SavePvpResult(result); Data.SaveRivalPower(rivalPower); };

	/// <summary>A button the scene binds to a PVPController method, clicked as NGUI does.</summary>
	void Press(string button)
	{
		var b = Object.FindObjectsOfType<UIButton>().First(x => x.name == button);
		Assert.True(UICamera.CanClick(b.gameObject));
		b.SendMessage("OnClick");
		Run("wait 1");
	}

	[Fact]
	public void EntryNeedsRank4ThenRegistersATeamOrLogsIn()
	{
		Profile("a");
		Player.EXP = 299;
		Run("click MainMenuButton action=PVP_SHOW", "wait 0.5");
		Assert.True(Pvp.lockedPanel.gameObject.activeSelf);
		Assert.False(Pvp.panel.gameObject.activeSelf);
		Assert.Null(ParseUser.CurrentUser);

		Run("wait 2");
		Player.AddExp(1);
		Enter("AlphaTheLongTeam20"); // the keyboard keeps 14 characters
		Assert.True(Pvp.panel.gameObject.activeSelf);
		Assert.Equal(("AlphaTheLongTe", "0", "4", "5 / 5 Tickets", "1"),
			(Pvp.playerName.text, Pvp.playerPoints.text, Pvp.playerRank.text, Pvp.playerTicket.text, Pvp.myRankLabel.text));
		Assert.Equal("AlphaTheLongTe", Pvp.enemyName.text); // alone on the server, the player meets its own team

		Run("click MainMenuButton action=PVP_CLOSE", "wait 1");
		Assert.False(Pvp.panel.gameObject.activeSelf);
		Enter();
		Assert.True(Pvp.panel.gameObject.activeSelf);

		Reopen();
		Assert.False(Pvp.inputPanel.gameObject.activeSelf);
		Assert.Equal("AlphaTheLongTe", Pvp.playerName.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FormationPicksUnlockedUnitsAndIsSaved()
	{
		Profile("a");
		Enter("Alpha");
		Press("ShowFormation");
		Assert.False(Object.FindObjectsOfType<SelectUnitPVPItem>().Any(u => u.unitID == 5));
		Run("click SelectUnitPVPItem unitID=1", "click SelectUnitPVPItem unitID=3", "click SelectUnitPVPItem unitID=4");
		Assert.Equal(new[] { "Levanti", "Remiellz", "Mage", "Thief" }, Pvp.units.Select(u => u.spriteName));
		Press("HideFormation");

		Assert.Equal("9:0|12:4|3:0|4:0", Data.LoadPvpTeam());
		// Once all eight units are unlocked, they and both heroes are listed, each on the screen.
		foreach (var id in new[] { 5, 6, 7, 8 }) Data.SaveUnlockedUnitShown(id);
		Press("ShowFormation");
		Assert.All(Object.FindObjectsOfType<SelectUnitPVPItem>(), item => Assert.True(UICamera.CanClick(item.gameObject), item.name));
		Assert.Equal(10, Object.FindObjectsOfType<SelectUnitPVPItem>().Length);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFailedCallShowsTheNetworkErrorWindow()
	{
		Profile("a");
		ParseCloud.Offline = true;
		Enter();
		Assert.True(Pvp.winPanel.gameObject.activeSelf);
		Assert.Equal(Pvp.NetworkError, Pvp.infoText.text);
		Assert.False(Pvp.panel.gameObject.activeSelf);
		Press("HideWindow");
		Assert.False(Pvp.winPanel.gameObject.activeSelf);

		ParseCloud.Offline = false;
		Enter("Alpha");
		Assert.Equal("Alpha", Pvp.playerName.text);
		// Reopened while logged in, a failed server-time call shows the window too and the connecting panel closes.
		Run("click MainMenuButton action=PVP_CLOSE", "wait 2");
		ParseCloud.Offline = true;
		Enter();
		Assert.Equal((true, false), (Pvp.winPanel.gameObject.activeSelf, Pvp.conPanel.gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABattleWithAnotherProfilesTeamSendsItsResultAtTheNextLogIn()
	{
		Profile("b");
		Enter("Bravo");
		Profile("a");
		Enter("Alpha");
		Assert.Equal("Bravo", Pvp.enemyName.text);
		Press("DoBattle");
		Run("wait 5");
		Assert.Equal(("BattleSimulator", true), (Engine.SceneName, Communicator.IsPVP));
		Assert.Equal(("9:0|12:4|1:0|2:0", "HP:30|DMG:3|EVA:1|ACC:3"), (Communicator.RivalTeam, Communicator.RivalBonus));
		Assert.Equal(new[] { 9, 12, 1, 2 }, InGameInputController.Instance.enemies.Where(e => e.IsExist).Select(e => e.BaseChar.ID));
		Assert.Equal(0, Data.LoadRivalPower());
		Assert.Equal(4L, ParseStore.Load().Values.Single(u => (string)u.Columns["playerName"] == "Alpha").Columns["ticket"]);

		// The player ends each turn; the rival's team, played by the battle AI, wins.
		for (int i = 0; i < 90 && !InGamePVPResultAnimation.IsPlaying; i++) Run("click ButtonSkip", "wait 1");
		Assert.Equal("+2", Object.FindObjectOfType<InGamePVPResultAnimation>().medalGainLabel.text);
		Assert.Equal(-1, Data.LoadPvpResult());
		Run("wait 15");
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.True(Pvp.panel.gameObject.activeSelf);
		Assert.Equal(("2", "4 / 5 Tickets", 0), (Pvp.playerPoints.text, Pvp.playerTicket.text, Data.LoadPvpResult()));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>A column of the only user on the server, as a day's play leaves it.</summary>
	static void Store(string column, object value)
	{
		var users = ParseStore.Load();
		users.Values.Single().Columns[column] = value;
		ParseStore.Save(users);
	}

	[Fact]
	public void TicketsRunOutAndRefillOnceADayFor20Sapphires()
	{
		Profile("a");
		Enter("Alpha");
		Store("ticket", 0L); // the day's five battles played
		Reopen();
		Assert.Equal("0 / 5 Tickets", Pvp.playerTicket.text);
		Assert.True(Pvp.battleBlocker.activeSelf);
		Press("DoBattle");
		Assert.True(Pvp.notEnoughPanel.gameObject.activeSelf);
		Assert.Equal("MainMenu", Engine.SceneName);
		Press("HideNotEnoughTicket");

		int sapphire = Player.Sapphire;
		Press("ShowConfirmRefresh");
		Assert.Equal("20", Pvp.confirmRefreshPriceLabel.text);
		Press("RefreshTickets");
		Assert.Equal((sapphire - 20, "5 / 5 Tickets"), (Player.Sapphire, Pvp.playerTicket.text));
		Assert.False(Pvp.battleBlocker.activeSelf);
		Store("ticket", 0L);
		Reopen();
		Assert.False(Pvp.promptRefreshButton.gameObject.activeSelf); // one refill until the tickets come back

		// A day later the tickets come back, and so does the refill.
		Store("lastTicket", DateTime.UtcNow.AddDays(-1));
		Reopen();
		Run("wait 2");
		Assert.Equal("5 / 5 Tickets", Pvp.playerTicket.text);
		Assert.True(Data.CanRefreshTicket());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OpponentRerollWaitsOutItsCooldown()
	{
		Profile("b");
		Enter("Bravo");
		Profile("a");
		Enter("Alpha");
		Assert.Equal("Bravo", Pvp.enemyName.text); // the only other team, with no medals yet

		Press("RefreshEnemy");
		Assert.True(Pvp.refreshBlocker.activeSelf);
		Assert.StartsWith("Cooldown 00:1", Pvp.refreshCooldown.text);
		Run("wait 12");
		Assert.False(Pvp.refreshBlocker.activeSelf);
		Assert.Equal("", Pvp.refreshCooldown.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClaimGrantsTheNextMedalRewardOnceReached()
	{
		Profile("a", Result(1, 1));
		Enter("Alpha");
		Assert.Equal("10", Pvp.playerPoints.text);
		Run("click PVPNavigationButton action=Reward", "wait 1");
		Assert.Equal("10", Pvp.currentMedal.text);
		Assert.False(Pvp.claimBlocker.activeSelf);
		Assert.Contains("does not take the click", Printed("click PVPNavigationButton action=Front", "wait 1", "click UIButton name=Claim")); // on the reward page
		Run("click PVPNavigationButton action=Reward", "wait 1");

		int sapphire = Player.Sapphire;
		Press("Claim");
		Run("wait 3");
		Assert.Equal(sapphire + 20, Player.Sapphire);
		Assert.Equal(1, Data.GetRewardPVPIndex());
		Assert.Equal(("Claimed", "Uncommon Chest", "50"), (Pvp.rewardLabels[0].text, Pvp.rewardLabels[1].text, Pvp.medalRequirement.text));
		Assert.True(Pvp.claimBlocker.activeSelf); // 50 medals needed
		Assert.Contains("does not take the click", Printed("click UIButton name=Claim"));

		for (int i = 0; i < 4; i++) { Result(1, 1)(); Reopen(); }
		int owned = Owned;
		Run("click PVPNavigationButton action=Reward", "wait 1");
		Press("Claim");
		Run("wait 6", "click OpenBoxButton", "wait 3");
		Assert.Equal((owned + 1, 2), (Owned, Data.GetRewardPVPIndex()));
		Assert.Equal("Claimed", Pvp.rewardLabels[1].text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RankingListsTheTopTeamsByMedalsThreeAPage()
	{
		foreach (var (name, seed) in new[] { ("Bravo", Result(1, 1)), ("Charlie", Result(1, 0)), ("Delta", Result(-1, -1)) })
		{
			Profile(name, seed);
			Enter(name);
		}
		Profile("a");
		Enter("Alpha");
		Assert.Equal("4", Pvp.myRankLabel.text);

		Run("click PVPNavigationButton action=Ranking", "wait 1");
		var rows = Pvp.rankItems;
		Assert.Equal(new[] { "1st Bravo", "2nd Charlie", "3rd Delta" }, rows.Select(r => r.rank.text + r.rankSuffix.text + " " + r.playerName.text));
		Press("NextRankPage");
		Assert.Equal(("4", "", "Alpha", "4"), (rows[0].rank.text, rows[0].rankSuffix.text, rows[0].playerName.text, rows[0].playerLevel.text));
		Assert.Equal(new[] { true, false, false }, rows.Select(r => r.gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}
}
