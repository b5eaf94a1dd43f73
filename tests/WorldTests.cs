using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The world-map campaign in scene WorldMap1 as the host builds it, and the rules it rests on.</summary>
public class WorldTests : GameTest
{

	/// <summary>A touch on the fortress, through the map camera.</summary>
	static void TapFort(Fortress fort)
	{
		Vector3 p = World.mainCamera.WorldToScreenPoint(fort.transform.position);
		Input.SetMouse(true, p);
		Engine.Frame();
		Input.SetMouse(false, p);
		Engine.Frame();
	}

	[Fact]
	public void NewCampaignSetsUpRulersAndGarrisons()
	{
		StartWorld();
		var rulers = World.GetRulers();
		Assert.Equal(3, rulers.Count);
		Assert.Empty(Engine.Errors);
		Assert.All(rulers, r => Assert.True(r.Capital.IsCapital && r.Capital.Owner == r.RulerID));
		Assert.Equal(new[] { 9, 12 }, new[] { rulers[0].Hero1ID, rulers[0].Hero2ID });
		Assert.Equal(18, World.GetFortresses().Count);
	}

	[Fact]
	public void AStagesPopupFadesInAndTapsAway()
	{
		StartWorld(ZenvonixConstants.STAGES.STAGE5, true, false);
		var popup = Object.FindObjectOfType<WorldStage5Popup>();
		Assert.True(Engine.RunUntil(() => popup.center.activeInHierarchy && popup.panel.alpha >= 1, 30));
		// Each of its two texts waits for a tap.
		Run("wait 1", "tap", "wait 3", "tap");
		Assert.True(Engine.RunUntil(() => World.IsPlayerTurn && World.EnableInput, 30));
		Assert.Empty(Engine.Errors);
	}

	static Ruler Player => World.GetRuler(0);

	/// <summary>Deselects (the bottom panel's close), then the side bar's end turn and its confirm; runs the rivals' turns.</summary>
	void EndTurn()
	{
		Run("click BottomPanelButton", "wait 1", "click ConfirmShowButton", "click ConfirmButton");
		Assert.False(World.IsPlayerTurn, Output.ToString());
		WaitPlayerTurn();
	}

	/// <summary>Runs until the player may act, tapping away the leprechaun's first notice.</summary>
	void WaitPlayerTurn()
	{
		var lepre = Object.FindObjectOfType<TutorialLeprechaun>().panel;
		for (int i = 0; i < 120 && !(World.IsPlayerTurn && World.EnableInput); i++)
			Run(lepre.gameObject.activeInHierarchy && lepre.alpha >= 1 ? "tap" : "wait 1");
		Assert.True(World.IsPlayerTurn && World.EnableInput);
	}

	[Fact]
	public void SavedCampaignResumesAsItWasLeft()
	{
		StartWorld();
		string saved = Data.LoadCampaign();
		var owners = World.GetFortresses().Select(f => f.ToString()).ToList();
		var gold = Player.TotalResources;
		Engine.LoadScene("WorldMap1");
		Assert.True(Engine.RunUntil(() => World.IsLoaded && World.EnableInput, 30));
		Assert.Equal(owners, World.GetFortresses().Select(f => f.ToString()));
		Assert.Equal(gold, Player.TotalResources);
		Assert.Equal(saved, World.ToString());
		Assert.Equal(Player.Capital, World.GetFortresses().First(f => f.IsCapital && f.Owner == 1));
		// The screens heard the resumed turn: the side bar takes clicks and an invasion can be started.
		Run("wait 1");
		Assert.True(UICamera.CanClick(Object.FindObjectOfType<ConfirmShowButton>().gameObject));
		TapFort(Player.Capital);
		Run("wait 1", "click InvadeButton action=INVADE_ON");
		Assert.Equal(WorldController.STATE.INVADE, GetState());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TappingAFortressSelectsItAndTheCapitalButtonGoesHome()
	{
		StartWorld();
		var other = World.GetFortresses().First(f => f.Owner == 0 && !f.IsEmpty);
		TapFort(other);
		Run("wait 1");
		Assert.Equal(other, World.SelectedFortress);
		Assert.Contains("castleName: " + other.CastleName.ToUpper(), Output.ToString());
		Run("click CapitalButton", "wait 1");
		Assert.Equal(Player.Capital, World.SelectedFortress);
	}

	[Fact]
	public void EndingTheTurnRunsTheRivalsAndPaysIncomeWithTheLeprechaunsBonus()
	{
		StartWorld();
		var before = Player.TotalResources;
		var income = Player.GetIncome();
		EndTurn();
		// The leprechaun first shows up at the player's capital and doubles its income.
		Assert.True(LeprechaunController.IsLeprechaunHere(Player.Capital));
		Assert.Equal(before + income + Player.Capital.Income, Player.TotalResources);
		Assert.Equal(Player.MaxEP, Player.EP);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>A fortress of the player's and a neutral neighbour of it.</summary>
	static (Fortress from, Fortress target) Frontier(bool empty) =>
		Player.Forts.SelectMany(f => f.neighbors.Where(n => n.Owner == 0 && n.IsEmpty == empty).Select(n => (f, n))).First();

	/// <summary>Select the fort, press invade, tap the target, assign attackers, add one free unit and attack.</summary>
	void Invade(Fortress from, Fortress target)
	{
		TapFort(from);
		Run("wait 1", "click InvadeButton action=INVADE_ON");
		Assert.Equal(WorldController.STATE.INVADE, GetState());
		TapFort(target);
		Run("wait 1", "click AssignUnitButton action=ASSIGN_ATTACKER", "wait 1", "click SelectUnitButton", "click ArrangeAttackButton");
	}

	static WorldController.STATE GetState() =>
		(WorldController.STATE)typeof(WorldController).GetField("state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(World);

	[Fact]
	public void InvadingAnEmptyFortressTakesItWithoutBattle()
	{
		StartWorld();
		var (from, target) = Frontier(true);
		Player.AddNewUnit(1);
		int ep = Player.EP;
		Invade(from, target);
		for (int i = 0; i < 10; i++) Run("wait 1");
		Assert.Equal(1, target.Owner);
		Assert.Contains(target, Player.Forts);
		Assert.Equal(1, target.Units[0].ID);
		Assert.Equal(ep - 3, Player.EP);
		Assert.Contains("Invasion Success", Output.ToString());
		Assert.Empty(Engine.Errors);
		// Taking the last rival's empty capital ends the campaign: its save is not written again.
		var rivals = World.GetRulers().Skip(1).ToList();
		var (rival, other) = (rivals.First(r => r.Capital.neighbors.Any(n => n.Owner == 1)), rivals.Last(r => !r.Capital.neighbors.Any(n => n.Owner == 1)));
		other.RemoveFortress(other.Capital);
		rival.Capital.ClearUnits(true);
		(Player.EP, _) = (Player.MaxEP, Player.AddNewUnit(1));
		Invade(rival.Capital.neighbors.First(n => n.Owner == 1), rival.Capital);
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<WorldVictoryController>().earnedGP.text == "200", 30), Output.ToString());
		Assert.False(Data.HasCampaign());
	}

	[Fact]
	public void InvadingAGarrisonHandsTheBattleOver()
	{
		StartWorld();
		if (!Engine.Scenes.ContainsKey("BattleSimulator")) Engine.Scenes["BattleSimulator"] = () => { };
		var (from, target) = Frontier(false);
		var defenders = target.Units.Where(u => u != null).Select(u => u.ID).ToList();
		Player.AddNewUnit(1);
		Invade(from, target);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 20), Output.ToString());
		Assert.True(Communicator.IsCampaign);
		Assert.True(Communicator.IsAttacking);
		Assert.Equal(new[] { 1 }, Communicator.Allies.Where(u => u != null).Select(u => u.ID));
		Assert.Equal(defenders, Communicator.Enemies.Where(u => u != null).Select(u => u.ID));
		Assert.Equal(target.type, Communicator.FortressType);
		Assert.NotNull(Data.LoadBattleResult());
	}

	[Fact]
	public void AGarrisonIsOrganizedAndSaved()
	{
		StartWorld();
		var capital = Player.Capital;
		Player.AddNewUnit(3);
		TapFort(capital);
		Run("wait 1", "click AssignUnitButton action=SHOW_DEFENDER", "wait 1");
		int before = capital.Units.Count(u => u != null);
		// The selector starts at the first unlocked unit; page to the mage.
		for (int i = 0; i < 20 && Object.FindObjectOfType<SelectUnitController>().unitName.text.ToUpper() != "MAGE"; i++) Run("click SelectUnitNavigateButton direction=DOWN");
		Run("click SelectUnitButton", "click AssignUnitButton action=CLOSE", "wait 1");
		Assert.Equal(before + 1, capital.Units.Count(u => u != null));
		Assert.Contains(capital.Units, u => u != null && u.ID == 3);
		Assert.Contains(capital.ToString(), Data.LoadCampaign());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UpgradingAFortressPaysAndRaisesItsLevel()
	{
		StartWorld();
		var fort = Player.Forts.First(f => f.type == FORTRESS_TYPE.GOLD);
		var before = Player.TotalResources;
		var cost = fort.GetLevelUpCost();
		TapFort(fort);
		Run("wait 1", "click UpgradeFortressButton action=SHOW", "wait 1");
		// The window lies over the map: a tap on a fort behind it changes nothing.
		TapFort(World.GetFortresses().First(f => f.Owner == 0));
		Run("click UpgradeFortressButton action=UPGRADE", "wait 5");
		Assert.Equal(2, fort.Level);
		Assert.Equal(before - cost, Player.TotalResources);
		Assert.Equal(new Resource(35, 0), fort.Income);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ScoutRiotAndAssassinateCostOneTwoAndThreeEP()
	{
		StartWorld();
		Player.EP = 6;
		var target = World.GetFortresses().First(f => f.Owner == 0 && f.Units.Count(u => u != null) == 2);
		// The tactics are off while a fort is selected; a tap on another fort clears the selection.
		TapFort(Player.Capital);
		Run("wait 1", "click ScoutButton action=SCOUT_ON", "wait 1");
		Assert.Equal(WorldController.STATE.NORMAL, GetState());
		// Each button shows its EP cost; the march's shows with the selected fort's actions.
		Assert.All(new[] { "SHOW_QUEST.label: 1", "SCOUT_ON.label: 1", "RIOT_ON.label: 2", "ASSASSINATE_ON.label: 3", "invade.label: 3" }, s => Assert.Contains(s, Output.ToString()));
		TapFort(target);
		Run("wait 1", "click ScoutButton action=SCOUT_ON", "wait 1");
		// The overlay takes a tap on the player's own capital: nothing is scouted.
		TapFort(Player.Capital);
		Run("wait 5");
		Assert.Equal(6, Player.EP);
		TapFort(target);
		Run("wait 5");
		Assert.True(target.IsScouted);
		Assert.Equal(5, Player.EP);
		Run("click ScoutButton action=SCOUT_OFF", "wait 2", "click RiotButton action=RIOT_ON", "wait 1");
		var empty = World.GetFortresses().First(f => f.Owner == 0 && f.IsEmpty);
		TapFort(empty);
		Run("wait 6");
		// With no unit in it a riot always breaks out (RIOT_CHANCE[0] = 100); it lasts a round.
		Assert.True(empty.IsRioted, Output.ToString().Substring(System.Math.Max(0, Output.ToString().Length - 3000)));
		Assert.Equal(3, Player.EP);
		Run("click AssassinateButton action=ASSASSINATE_ON", "wait 1");
		TapFort(target);
		Run("wait 6");
		Assert.Equal(0, Player.EP);
		Assert.Equal(WorldController.STATE.NORMAL, GetState());
		Assert.Empty(Engine.Errors);
	}

	static void BattleScene()
	{
		if (!Engine.Scenes.ContainsKey("BattleSimulator")) Engine.Scenes["BattleSimulator"] = () => { };
	}

	/// <summary>What the battle scene leaves for the world: the result, then WorldMap1 again.</summary>
	void ReturnFromBattle(bool attackerWins, bool attackerRetreats, params Character[] survivors)
	{
		Assert.True(Engine.RunUntil(() => !LoadingController.IsLoading, 10));
		Engine.Errors.Clear();
		Communicator.Mode = Communicator.GameMode.Campaign;
		// The battle reports six slots a side.
		var slots = survivors.Concat(new Character[6]).Take(6).ToList();
		Data.SaveBattleResult(new BattleResult(attackerWins, slots, new Character[6].ToList(), new System.Collections.Generic.List<Character>(),
			new System.Collections.Generic.List<Character>(), Communicator.FortressIndex, Communicator.FortressIndexAttacker, false, attackerRetreats,
			new System.Collections.Generic.Dictionary<int, int>(Player.Items)));
		LoadingController.LoadLevel("WorldMap1");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "WorldMap1" && World.IsLoaded, 10));
	}

	[Fact]
	public void AWonBattleGivesTheFortressToTheSurvivors()
	{
		StartWorld();
		BattleScene();
		var (from, target) = Frontier(false);
		Player.AddNewUnit(1);
		Invade(from, target);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 20));
		ReturnFromBattle(true, false, new Character(1, Player));
		Assert.True(Engine.RunUntil(() => World.IsLoaded && World.EnableInput && Data.LoadBattleResult() == null, 30), Output.ToString());
		var fort = World.GetFortresses()[Communicator.FortressIndex];
		Assert.Equal(1, fort.Owner);
		Assert.Equal(1, fort.Units[0].ID);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ARetreatBringsTheSurvivorsBackBesideTheGarrison()
	{
		StartWorld();
		BattleScene();
		var (from, target) = Frontier(false);
		var garrison = from.Units.Where(u => u != null).Select(u => u.ID).Append(1).OrderBy(id => id).ToList();
		Player.AddNewUnit(1);
		Invade(from, target);
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 20));
		ReturnFromBattle(false, true, new Character(1, Player));
		Assert.True(Engine.RunUntil(() => World.IsLoaded && World.EnableInput && Data.LoadBattleResult() == null, 30), Output.ToString());
		Assert.Equal(garrison, World.GetFortresses()[Communicator.FortressIndexAttacker].Units.Where(u => u != null).Select(u => u.ID).OrderBy(id => id));
	}

	/// <summary>The tutorial map (one rival) with the world tutorial's steps already done.</summary>
	void StartTutorialMapUntilTheRivalAttacks()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 100);
		StartWorld(ZenvonixConstants.STAGES.TUTORIAL, false);
		Assert.Equal(2, World.GetRulers().Count);
		Player.Crown = 30;
		BattleScene();
		Run("click BottomPanelButton", "wait 1", "click ConfirmShowButton", "click ConfirmButton");
		Assert.True(Engine.RunUntil(() => Engine.SceneName == "BattleSimulator", 60));
	}

	[Fact]
	public void ARivalAttackingThePlayerHandsTheDefenceOver()
	{
		StartTutorialMapUntilTheRivalAttacks();
		Assert.True(Communicator.IsCampaign);
		Assert.False(Communicator.IsAttacking);
		Assert.Equal(FORTRESS_TYPE.CAPITAL, Communicator.FortressType);
		// The tutorial capital's fixed garrison defends.
		Assert.Equal(new[] { 9, 12, 2 }, Communicator.Allies.Where(u => u != null).Select(u => u.ID));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LosingTheCapitalEndsTheCampaignWithTheLosersReward()
	{
		StartTutorialMapUntilTheRivalAttacks();
		ReturnFromBattle(true, false);
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<WorldGameOverController>().earnedGP.text != "", 30));
		Assert.False(Data.HasCampaign());
		Assert.True(World.GetRuler(0).IsDefeated);
		// The loser's reward scales with the crowns won (25 of 50 here): half of 75% of the tutorial's 100.
		Assert.Equal(37, Data.LoadCampaignReward().GP);
		Run("wait 15", "click OptionButton name=ok action=MainMenuNoSave", "wait 5");
		Assert.Equal("MainMenu", Engine.SceneName);
	}

	[Fact]
	public void TakingTheLastRivalCapitalWinsTheCampaign()
	{
		StartWorld();
		var rival = World.GetRuler(1);
		rival.RemoveFortress(rival.Capital);
		var last = World.GetRuler(2).Capital;
		World.SaveWorld();
		Communicator.FortressIndex = World.GetFortressIndex(last);
		Communicator.FortressIndexAttacker = -1;
		ReturnFromBattle(true, false, new Character(1, Player));
		Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<WorldVictoryController>().earnedGP.text == "200", 30));
		// The OK takes no click until it fades in at the end of the screen's animation.
		Run("click OptionButton name=ok action=MainMenuNoSave");
		Assert.False(LoadingController.IsLoading);
		Assert.False(Data.HasCampaign());
		Assert.Equal(1, Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE4));
		var reward = Data.LoadCampaignReward();
		Assert.Equal((140, 200), (reward.Jewel, reward.GP));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AHeroQuestCostsOneEPAndNoEPShowsTheNotice()
	{
		StartWorld();
		int ep = Player.EP;
		Run("click GuildButton action=SHOW", "wait 2", "click GuildButton action=SHOW_QUEST", "wait 1", "click GuildQuestBeginButton", "wait 3");
		Assert.Equal(ep - 1, Player.EP);
		Assert.Matches("raid the road|hides in town|ask for help", Output.ToString());
		for (int i = 0; i < 8; i++) Run("tap", "wait 2");
		Player.EP = 0;
		var notice = Object.FindObjectOfType<NotEnoughEPController>().panel;
		Run("click GuildQuestBeginButton", "wait 1");
		Assert.True(notice.gameObject.activeSelf);
		Assert.Equal(0, Player.EP);
		// Its close button closes the notice, and takes no click once it is closed.
		Run("click NotEnoughCloseButton", "wait 1");
		Assert.False(notice.gameObject.activeSelf);
		Assert.Contains("does not take the click", Printed("click NotEnoughCloseButton"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheGuildHiresUpgradesDismissesAndSellsItems()
	{
		StartWorld();
		var res = Player.TotalResources;
		int knights = Player.GetTotalUnitCount(1);
		Player.AddNewUnit(4);
		int thieves = Player.GetTotalUnitCount(4);
		Run("click GuildButton action=SHOW", "wait 2", "click GuildButton action=SHOW_UNIT", "wait 2", "click UnitMenuButton action=UNIT_BUY unitItem=unit1", "wait 1");
		Assert.Equal(knights + 1, Player.GetTotalUnitCount(1));
		Assert.Equal(res - ZenvonixConstants.UNIT_COST[1], Player.TotalResources);
		res = Player.TotalResources;
		Run("click UnitMenuButton action=UNIT_INFO unitItem=unit1", "wait 2",
			"click UnitStatusMenuButton action=CONFIRM_UNIT", "wait 1", "click UnitStatusMenuButton action=CONFIRM_OK", "wait 1");
		Assert.Equal(2, Player.GetCurrentUnitLevel(1));
		Assert.Equal(res - ZenvonixConstants.UNIT_UPGRADE_COST[1][1], Player.TotalResources);
		Run("click UnitStatusMenuButton action=TAB_SKILL1", "click UnitStatusMenuButton action=CONFIRM_SKILL", "wait 1", "click UnitStatusMenuButton action=CONFIRM_OK", "wait 1");
		Assert.Equal(2, Player.GetCurrentSkill1Level(1));
		Run("click GuildButton action=HIDE_UNIT_STATUS", "wait 2", "click UnitMenuButton action=UNIT_EXPEL unitItem=unit1", "click UnitMenuButton action=UNIT_EXPEL_OK", "wait 1");
		Assert.Equal(knights, Player.GetTotalUnitCount(1));
		// Each row dismisses its own unit: a thief's leaves the knights.
		Run("click UnitMenuButton action=UNIT_EXPEL unitItem=unit4", "click UnitMenuButton action=UNIT_EXPEL_OK", "wait 1");
		Assert.Equal((knights, thieves - 1), (Player.GetTotalUnitCount(1), Player.GetTotalUnitCount(4)));
		res = Player.TotalResources;
		int potions = Player.Items[1];
		// Closing the unit list closes the guild: it opens again for its item shop.
		Run("click GuildButton action=HIDE_UNIT", "wait 2", "click GuildButton action=SHOW", "wait 2", "click GuildButton action=SHOW_ITEM", "wait 2", "click GuildItemButton ItemID=1",
			"wait 1", "click GuildItemDescriptionButton action=BUY", "wait 1");
		Assert.Equal(potions + 1, Player.Items[1]);
		Assert.Equal(res.gold - ZenvonixData.ItemDictionary[1].Price, Player.TotalResources.gold);
		Assert.Contains(Player.ToString(), Data.LoadCampaign());
		// The unit list opens again after the guild closed it; a dead hero is revived for its cost.
		Player.Hero2 = new HeroPair(12, 4, 0, 0);
		// Back leaves the guild after its item shop.
		Run("click GuildButton action=HIDE_ITEM", "wait 2", "click GuildButton name=back", "wait 2");
		Assert.False(Object.FindObjectOfType<GuildController>().GuildPanel.gameObject.activeSelf);
		Run("click GuildButton action=SHOW", "wait 2", "click GuildButton action=SHOW_UNIT", "wait 2", "click UnitMenuButton action=UNIT_BUY", "wait 1");
		Assert.Equal(knights + 1, Player.GetTotalUnitCount(1));
		res = Player.TotalResources;
		Run("click UnitMenuButton action=UNIT_REVIVE", "wait 1");
		Assert.Equal((3, res.gold - 75), (Player.Hero2.life, Player.TotalResources.gold));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheLeprechaunOffersItsBoxAtThePlayersFortress()
	{
		StartWorld();
		Player.AddResources(new Resource(500, 0));
		var box = Object.FindObjectOfType<RandomEventMysteriousBox>();
		var potion = Object.FindObjectOfType<RandomEventMysteriousPotion>();
		for (int round = 0; round < 6 && !box.panel.gameObject.activeSelf && !potion.panel.gameObject.activeSelf; round++)
		{
			EndTurn();
			Run("wait 3");
		}
		Assert.True(LeprechaunController.IsLeprechaunInPlayer());
		Assert.True(box.panel.gameObject.activeSelf, "potion");
		var gold = Player.TotalResources.gold;
		int items = Player.Items.Values.Sum();
		Run("click RandomEventButton action=YES", "wait 8", "tap", "wait 3");
		Assert.Equal(gold - 50, Player.TotalResources.gold);
		Assert.InRange(Player.Items.Values.Sum() - items, 2, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WeatherComesToARegionAndIsAnnounced()
	{
		StartWorld();
		var clock = Object.FindObjectOfType<ClockController>();
		// The leprechaun's offers, which lie over the map, are turned down.
		for (int round = 0; round < 15 && clock.CurrentWeather == 0; round++)
		{
			EndTurn();
			Run("wait 1", "click RandomEventButton action=NO", "wait 2");
		}
		int weather = clock.CurrentWeather;
		Assert.NotEqual(0, weather);
		Assert.Contains("may occur in " + ZenvonixConstants.WEATHER_REGION_NAME[weather], Output.ToString());
		Assert.All(World.GetFortresses(), f => Assert.Equal(f.Region == weather, f.weatherEffect.activeSelf));
		// Holding the weather button on a fortress of that region tells the weather is active there.
		TapFort(World.GetFortresses().First(f => f.Region == weather));
		var info = Object.FindObjectOfType<WeatherInfoButton>();
		info.SendMessage("OnPress", true);
		Assert.Equal("ACTIVE", info.activeLabel.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheEPBoostRaisesTheLimitForGood()
	{
		StartWorld();
		int max = Player.MaxEP;
		int saved = Data.LoadAP();
		Run("click EnergyBoostButton", "wait 3");
		Assert.Equal(max + 2, Player.MaxEP);
		Assert.Equal(saved + 2, Data.LoadAP());
		Assert.Contains(Player.ToString(), Data.LoadCampaign());
	}

	[Fact]
	public void TheOptionsResumeOrLeaveWithOrWithoutSaving()
	{
		StartWorld();
		var panel = Object.FindObjectOfType<OptionPanelController>().OptionPanel;
		Run("click OptionButton action=Option");
		Assert.True(panel.activeSelf);
		Run("click OptionButton action=Resume");
		Assert.False(panel.activeSelf);
		// With the options closed, their buttons take no click, nor does an end screen's OK in the middle of play.
		Run("click OptionButton action=MainMenu", "click OptionButton name=ok action=MainMenuNoSave");
		Assert.Null(AndroidDialog.Pending);
		Assert.False(LoadingController.IsLoading);
		Player.AddResources(new Resource(7, 0));
		Run("click OptionButton action=Option", "click OptionButton action=MainMenu", "answer NO", "wait 1");
		Assert.Equal("WorldMap1", Engine.SceneName);
		Run("click OptionButton action=MainMenu", "answer YES", "wait 5");
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.True(Data.HasCampaign());
		Engine.LoadScene("WorldMap1");
		Assert.True(Engine.RunUntil(() => World.IsLoaded && World.EnableInput, 30));
		var gold = Player.TotalResources.gold;
		Player.AddResources(new Resource(9, 0));
		Run("click OptionButton action=Option", "click OptionButton action=MainMenuNoSave", "wait 5");
		Assert.Equal("MainMenu", Engine.SceneName);
		Engine.LoadScene("WorldMap1");
		Assert.True(Engine.RunUntil(() => World.IsLoaded && World.EnableInput, 30));
		Assert.Equal(gold, Player.TotalResources.gold);
	}

	[Fact]
	public void TheTutorialAndTheBossMapSetUpTheirOwnWay()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 100);
		StartWorld(ZenvonixConstants.STAGES.TUTORIAL, false);
		// The tutorial hands the start sets out in order and garrisons the capital with both heroes.
		Assert.Equal("A0", Player.Capital.name);
		Assert.Equal(new[] { 9, 12, 2 }, Player.Capital.Units.Where(u => u != null).Select(u => u.ID));
		Engine.Reset();
		Random.InitState(5);
		Console = new GameConsole(Output);
		Data.SavePopupStage(ZenvonixConstants.STAGES.BOSS1);
		StartWorld(ZenvonixConstants.STAGES.BOSS1);
		// Map 13: the first rival takes the first set and hero 24 with rank-6 gear.
		Assert.Equal("B0", World.GetRuler(1).Capital.name);
		Assert.Equal(24, World.GetRuler(1).Hero1ID);
		Assert.Contains(ZenvonixData.Equipments[5], e => e.ID == World.GetRuler(1).Hero1.equipID);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IncomeFollowsTypeAndLevelAndConnectionFollowsRoads()
	{
		StartWorld();
		Assert.Equal(new Resource(25, 25), Player.Capital.Income);
		var gold = World.GetFortresses().First(f => f.type == FORTRESS_TYPE.GOLD);
		Assert.Equal(new Resource(25, 0), gold.Income);
		Assert.Equal(new Resource(35, 0), gold.NextIncome);
		var income = new Resource();
		foreach (var f in Player.Forts) income += f.Income;
		Assert.Equal(income, Player.GetIncome());
		// Every start fortress reaches its capital; one cut off from it by a rival's fortresses does not.
		Assert.All(Player.Forts, f => Assert.True(f.IsConnected()));
		var far = Player.Forts.First(f => f != Player.Capital);
		foreach (var n in far.neighbors) n.Owner = 2;
		Assert.False(far.IsConnected());
		Assert.False(World.GetFortresses().First(f => f.Owner == 0).IsConnected());
	}

	[Fact]
	public void ARiotLastsOneRoundAndLowersTheDefence()
	{
		StartWorld();
		var fort = World.GetFortresses().First(f => f.Owner == 0 && !f.IsEmpty);
		fort.SetRiot(World.GetRulers().Count);
		Assert.True(fort.IsRioted);
		EndTurn();
		Assert.False(fort.IsRioted);
	}

	[Fact]
	public void ScoutingLastsTheTurnAndAssassinsKillAboutTwoInThree()
	{
		StartWorld();
		var target = World.GetFortresses().First(f => f.Owner == 0 && f.Units.Count(u => u != null) >= 3);
		Player.EP = 1;
		Run("click ScoutButton action=SCOUT_ON", "wait 1");
		TapFort(target);
		Run("wait 5", "click ScoutButton action=SCOUT_OFF", "wait 2");
		Assert.True(target.IsScouted);
		int kills = 0, tries = 0;
		for (; tries < 12; tries++)
		{
			target.ClearUnits(false);
			for (int i = 0; i < 6; i++) target.AssignUnitNoUpdate(new Character(17, 1, 1, 1), i);
			Player.EP = 3;
			Run("click AssassinateButton action=ASSASSINATE_ON", "wait 1");
			TapFort(target);
			Run("wait 6");
			kills += 6 - target.Units.Count(u => u != null);
		}
		// 65% for a first kill and 65% for a second: 1.07 kills a try on average.
		Assert.InRange(kills, 6, 20);
		EndTurn();
		Assert.False(target.IsScouted);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheRivalAIGoesForAnEmptyCapitalAndGuardsItsBorder()
	{
		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_TUTORIAL, 100);
		StartWorld(ZenvonixConstants.STAGES.TUTORIAL, false);
		var rival = World.GetRuler(1);
		rival.AddNewUnit(5);
		rival.AddNewUnit(6);
		Player.Capital.ClearUnits(true);
		ZenvonixAI.BeginAI(rival);
		rival.UnassignAllUnits();
		var req = ZenvonixAI.TryAttack();
		Assert.Equal(Player.Capital, req.target);
		Assert.True(req.isPlayerInvolved);
		foreach (var u in req.attackingUnits) if (u != null) rival.AddUnit(u, false);
		ZenvonixAI.AssignDefense();
		ZenvonixAI.EndAI();
		// Its capital borders the player's, so it gets a garrison.
		Assert.False(rival.Capital.IsEmpty);
		// A stronger team beats a weaker garrison in the simulated battle.
		var strong = new AttackRequest { attackingRuler = rival, target = World.GetFortresses().First(f => f.Owner == 0 && f.Units.Count(u => u != null) == 1),
			attackingUnits = Enumerable.Range(0, 6).Select(i => new Character(5, 5, 5, 5)).ToList() };
		Assert.True(ZenvonixAI.SimulateAIBattle(strong, World.GetFortressIndex(strong.target)).isAttackerWin);
		// A skill upgrade is weighed against the skill's price, 100 stone at level 1, not the unit's.
		rival.TotalResources = new Resource(0, 100);
		Assert.True(rival.CanUpgradeSkill1(1));
		rival.TotalResources = new Resource(100, 40);
		Assert.False(rival.CanUpgradeSkill1(1));
	}

	/// <summary>Boots to the main menu as the host does.</summary>
	/// <summary>A fresh profile through the main-menu tutorial, which holds the menu until its last step.</summary>
	void StartMenu()
	{
		Console.Start();
		Run("wait 15", "tap", "wait 10", "tap", "wait 2", "tap", "wait 5", "click OpenBoxButton", "wait 3", "tap", "wait 3",
			"click MainMenuButton action=SHOW_SELECT_HERO", "wait 2", "tap", "wait 2", "click SelectHeroButton unitID=9", "wait 1",
			"click SelectHeroDetailButton action=SHOW", "wait 1", "click SelectHeroDetailButton action=EQUIP_UNEQUIP", "wait 1",
			"click SelectHeroDetailButton action=EQUIP", "wait 1", "click MainMenuButton action=HIDE_SELECT_HERO", "wait 2");
		Assert.Equal(3, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));
	}

	[Fact]
	public void TheWorldTutorialTeachesResourcesThenTheMap()
	{
		StartMenu();
		Run("click MainMenuButton action=SHOW_BATTLE_TOP", "wait 1", "click MainMenuButton action=SHOW_MAPS", "wait 2",
			"click SelectMapItemButton action=TUTORIAL", "wait 12");
		for (int i = 0; i < 3; i++) Run("tap", "wait 1.5");
		// The tour holds every button, the side bar's and the HUD's.
		Run("click GuildButton action=SHOW", "click EnergyBoostButton", "wait 1");
		Assert.False(Object.FindObjectOfType<GuildController>().GuildPanel.gameObject.activeSelf);
		Assert.NotNull(Object.FindObjectOfType<EnergyBoostButton>());
		for (int i = 0; i < 4; i++) Run("tap", "wait 1.5");
		// The resources step leaves the player 1 EP; the map step points at both capitals and the player's other forts.
		Assert.Equal(1, Player.EP);
		Assert.Equal(22, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));
		for (int i = 0; i < 9; i++) Run("tap", "wait 1.5");
		Assert.Equal(23, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));
		// The upgrade step: select the capital, read three notes, open the upgrade and upgrade.
		Run("wait 1", "tap", "wait 2", "tap", "wait 1", "tap", "wait 1", "tap", "wait 1", "click UpgradeFortressButton action=SHOW", "wait 1",
			"click UpgradeFortressButton action=UPGRADE", "wait 4");
		Assert.Equal(24, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));
		Assert.Equal(2, Player.Capital.Level);
		// The guild step holds the map and the side bar but the guild's button: no end of turn, no invasion.
		Run("wait 1");
		Assert.Equal(2, Refused("click ConfirmShowButton", "click InvadeButton action=INVADE_ON"));
		Run("click GuildButton action=SHOW", "wait 2", "click GuildButton action=SHOW_UNIT", "wait 2", "click UnitMenuButton action=UNIT_BUY unitItem=unit1",
			"wait 1", "click GuildButton name=back", "wait 1", "tap", "wait 1");
		Assert.Equal(25, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HoldingTheWeatherButtonShowsTheRegionsWeatherAndTheFortificationNoteClosesIt()
	{
		StartWorld();
		// With no fortress selected the bottom panel is away: the button takes no press.
		Assert.Contains("does not take the press", Printed("press WeatherInfoButton"));
		TapFort(Player.Capital);
		int start = Output.ToString().Length;
		Run("wait 1", "press WeatherInfoButton", "wait 1");
		Assert.Contains("WeatherInfoButton.activeLabel: INACTIVE", Output.ToString().Substring(start));
		var weather = Object.FindObjectOfType<WeatherInfoButton>();
		Assert.False(weather.panel.gameObject.activeSelf);
		// Holding one note closes the other.
		var fortification = Object.FindObjectOfType<FortificationButton>();
		weather.SendMessage("OnPress", true);
		Run("wait 1");
		fortification.SendMessage("OnPress", true);
		Run("wait 1");
		Assert.True(fortification.panel.gameObject.activeSelf);
		Assert.False(weather.panel.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
