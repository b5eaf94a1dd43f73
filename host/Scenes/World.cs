// Scene WorldMap1 and the prefab Stages/Stage<N>.
using System;
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
	static void RegisterWorld()
	{
		Engine.Scenes["WorldMap1"] = () => {
			Roots(typeof(ResourceIncomeVisualizer), typeof(ClockController), typeof(UnitMarchController),
				typeof(TurnTransitionController), typeof(LeprechaunController),
				typeof(TutorialLeprechaun), typeof(TutorialTactics), typeof(ExitController), typeof(HintPanelController), typeof(LevelUnitLabelController),
				typeof(FortressIconController), typeof(CapitalClaimedModule), typeof(WorldOpeningController),
				typeof(EnergyBoostButton), typeof(CheatCrown), typeof(CapitalButton));
			Root<OptionButton>().action = OptionButton.ACTION.Option;
			// A fort's units (scouted, or the invading fort's own) pop up with their close button.
			var formation = Root<UnitFormationController>();
			Child<UnitFormationButton>(formation.panel = Child<UIPanel>(formation, "panel"), "close");
			Root<TopBarController>().gameObject.AddComponent<AzureTweener>();
			// The map overlay lies over the forts (a highlighted fort stands in front of it), and takes the taps on those it covers.
			var overlay = Root<MapOverlayController>().gameObject;
			overlay.AddComponent<Renderer>();
			(overlay.layer, overlay.transform.position) = (LayerMask.NameToLayer("Overlay"), new Vector3(0, 0, -5));
			overlay.AddComponent<BoxCollider>().size = new Vector3(100000, 100000, 1);
			Root<ScoutAnimationController>().iconPrefab = Icon();
			Root<RiotAnimationController>().iconPrefab = Icon();
			Root<AssassinateAnimationController>().iconPrefab = Icon();
			// The fortress panel at the bottom: its close, weather and fortification buttons, under the blocker while the panel slides.
			var bottom = Root<BottomPanelController>();
			Child<BottomPanelButton>(bottom.panel = Child<UIPanel>(bottom, "panel"), "close");
			Child<WeatherInfoButton>(bottom.panel, "weather");
			Child<FortificationButton>(bottom.panel, "fortification");
			bottom.blocker = Overlay(bottom.panel, "blocker");
			// The target's info panel, hidden until a target is tapped, holds its attack button.
			var enemy = Root<EnemyInfoController>();
			var assign = Child<AssignUnitButton>(enemy.panel = Child<UIPanel>(enemy, "panel"), "attackButton");
			assign.action = AssignUnitButton.ACTION.ASSIGN_ATTACKER;
			assign.gameObject.AddComponent<FortressInfoButton>().action = FortressInfoButton.ACTION.ATTACK;
			enemy.attackButton = assign.gameObject;
			// The fortress actions sit in their panel, hidden until a fortress is selected.
			var actions = Root<WorldActionButtonController>();
			actions.panel = Child<UIPanel>(actions, "panel");
			actions.attackButton = Child<InvadeButton>(actions.panel, "invade").gameObject;
			actions.organizeButton = Child<AssignUnitButton>(actions.panel, "organize").gameObject;
			actions.upgradeButton = Child<UpgradeFortressButton>(actions.panel, "upgrade").gameObject;
			var organize = actions.organizeButton.AddComponent<UIButton>();
			// The tactics panel with its four buttons.
			var command = Root<CommandPanelController>();
			command.panel = Child<UIPanel>(command, "panel");
			command.questButton = Button<GuildButton>(command.panel, GuildButton.ACTION.SHOW_QUEST).gameObject;
			command.scoutButton = Button<ScoutButton>(command.panel, ScoutButton.ACTION.SCOUT_ON).gameObject;
			command.riotButton = Button<RiotButton>(command.panel, RiotButton.ACTION.RIOT_ON).gameObject;
			command.assassinateButton = Button<AssassinateButton>(command.panel, AssassinateButton.ACTION.ASSASSINATE_ON).gameObject;
			// The EP cost on the quest, the tactics and the march.
			foreach (var (button, cost) in new[] { (command.questButton, ActionCostAdjuster.ACTION.QUEST), (command.scoutButton, ActionCostAdjuster.ACTION.SCOUT),
				(command.riotButton, ActionCostAdjuster.ACTION.RIOT), (command.assassinateButton, ActionCostAdjuster.ACTION.ASSASSINATE), (actions.attackButton, ActionCostAdjuster.ACTION.MARCH) })
				button.AddComponent<ActionCostAdjuster>().action = cost;
			var invasion = Root<InvasionPanelController>();
			var cancel = Child<InvadeButton>(invasion, "cancel");
			cancel.action = InvadeButton.ACTION.INVADE_OFF;
			invasion.cancelButton = cancel.gameObject.AddComponent<UIPanel>();
			// The side bar: end the turn (ConfirmShowButton, then ConfirmButton runs NextTurn), the guild, and the tactics, off while
			// a fortress is selected or a mode is on.
			var side = Root<SideBarController>();
			side.gameObject.AddComponent<AzureTweener>();
			var endTurn = Child<ConfirmShowButton>(side, "endTurn").gameObject.AddComponent<UIButton>();
			var confirm = Child<ConfirmButton>(side, "confirmEndTurn").gameObject.AddComponent<UIButton>();
			confirm.onClick.Add(new EventDelegate(() => WorldController.Instance.NextTurn()));
			// The world tutorial's guild step: its blocker covers the map and the buttons laid before it; the guild's button and windows lie over it.
			var guildStep = Root<TutorialWorldGuild>();
			guildStep.moduleID = 24;
			Backdrop(guildStep.blocker = Window(guildStep, "blocker"), "backdrop");
			side.buttons = new[] { endTurn, confirm, Child<GuildButton>(side, "guild").gameObject.AddComponent<UIButton>() }
				.Concat(new[] { command.questButton, command.scoutButton, command.riotButton, command.assassinateButton }.Select(b => b.AddComponent<UIButton>())).ToArray();
			// The windows below lie over the map and the HUD (each from its backdrop).
			var upgrade = Root<UpgradeFortressController>();
			Backdrop(upgrade.panel = Window(upgrade, "panel"), "backdrop");
			var doUpgrade = Button<UpgradeFortressButton>(upgrade.panel, UpgradeFortressButton.ACTION.UPGRADE);
			upgrade.upgradeButton = doUpgrade.gameObject.AddComponent<UIButton>();
			Button<UpgradeFortressButton>(upgrade.panel, UpgradeFortressButton.ACTION.HIDE);
			// The formation window: attack, close, and the unit selector with its arrows.
			var arrange = Root<ArrangeUnitController>();
			Backdrop(arrange.panel = Window(arrange, "panel"), "backdrop");
			arrange.attackButton = Child<ArrangeAttackButton>(arrange.panel, "attack").gameObject;
			arrange.attackButton.AddComponent<UIButton>();
			Button<AssignUnitButton>(arrange.panel, AssignUnitButton.ACTION.CLOSE);
			var select = Child<SelectUnitController>(arrange.panel, "selectUnit");
			select.selectButtonFrame = Child<SelectUnitButton>(select, "select").gameObject.AddComponent<UISprite>();
			foreach (SelectUnitNavigateButton.DIRECTION d in Enum.GetValues(typeof(SelectUnitNavigateButton.DIRECTION)))
				Child<SelectUnitNavigateButton>(select, d.ToString()).direction = d;
			var popups = Root<WorldStagePopupController>();
			popups.popups = new PopupNotifModule[14];
			popups.popups[1] = Child<WorldStage1Popup>(popups, "stage1");
			popups.popups[2] = Child<WorldStage2Popup>(popups, "stage2");
			popups.popups[3] = Child<WorldStage3Popup>(popups, "stage3");
			popups.popups[5] = Child<WorldStage5Popup>(popups, "stage5");
			popups.popups[13] = Child<WorldStage13Popup>(popups, "stage13");
			popups.duelist = Child<WorldStageDuelistPopup>(popups, "duelist");
			var quests = Root<QuestEventController>();
			quests.modules = new QuestEventModule[] { Quest<QuestEventBandit>(quests, "Bandits raid the road.", "#H drove them off.", "#H had to flee."),
				Quest<QuestEventThief>(quests, "A thief hides in town.", "#H caught the thief.", "The thief got away."),
				Quest<QuestEventVillager>(quests, "Villagers ask for help.", "#H helped them.", "#H could not help.") };
			// The leprechaun's events, each in its window with YES and NO.
			var events = Root<RandomEventController>();
			var (box, potion) = (Child<RandomEventMysteriousBox>(events, "box"), Child<RandomEventMysteriousPotion>(events, "potion"));
			(box.buttons, potion.buttons) = (EventWindow(box, out box.panel), EventWindow(potion, out potion.panel));
			events.modules = new RandomEventModule[] { box, potion };
			for (int id = 25; id <= 48; id++)
				if (Type.GetType("TutorialModule" + id + ", Game") is Type t) ((TutorialModule)Root(t)).moduleID = id;
			for (int id = 67; id <= 70; id++) ((TutorialModule)Root(Type.GetType("TutorialModule" + id + ", Game"))).moduleID = id;
			var m42 = UnityEngine.Object.FindObjectOfType<TutorialModule42>();
			m42.descriptions = new[] { "Units guard the fortress they are assigned to." };
			(m42.root, m42.touchArea) = TouchArea(m42);
			var m26 = UnityEngine.Object.FindObjectOfType<TutorialModule26>();
			(m26.root, m26.touchArea) = TouchArea(m26);
			var m69 = UnityEngine.Object.FindObjectOfType<TutorialModule69>();
			(m69.root, m69.touchArea) = TouchArea(m69);
			UnityEngine.Object.FindObjectOfType<TutorialModule43>().button = organize;
			var tour = Root<TutorialWorldResources>();
			tour.moduleID = 21;
			Root<TutorialWorldFortress>().moduleID = 22;
			var info = Root<TutorialWorldFortressInfoUpgrade>();
			info.moduleID = 23;
			(info.showUpgradeButton, info.upgradeButton) = (new[] { actions.upgradeButton.collider }, new[] { doUpgrade.collider });
			info.blocker = Child<UIPanel>(info, "blocker");
			info.blocker.gameObject.AddComponent<BoxCollider>();
			// WorldController starts after the screens that listen to it and before those that read its rulers at their start.
			var map = Root<WorldController>();
			map.mainCamera = Child<Camera>(map, "mainCamera");
			map.mainCamera.gameObject.tag = "MainCamera";
			map.mainCamera.nearClipPlane = -100; // the camera moves to the forts' depth: its rays start behind the map
			// The scout, riot and assassination banners with their off buttons, moved off screen until their mode is on.
			map.scoutPanel = Banner<ScoutButton>(map, ScoutButton.ACTION.SCOUT_OFF);
			map.riotPanel = Banner<RiotButton>(map, RiotButton.ACTION.RIOT_OFF);
			map.assassinatePanel = Banner<AssassinateButton>(map, AssassinateButton.ACTION.ASSASSINATE_OFF);
			// The guild, a full screen: its background, the top menu (units, items, quest); then its menus, each over the one before.
			var guild = Root<GuildController>();
			guild.Background = Backdrop(guild.GuildPanel = Window(guild, "GuildPanel"), "Background").AddComponent<UIWidget>();
			guild.TopMenu = Child<UIWidget>(guild.GuildPanel, "TopMenu").gameObject;
			var top = new[] { GuildButton.ACTION.SHOW_UNIT, GuildButton.ACTION.SHOW_ITEM, GuildButton.ACTION.SHOW_QUEST }
				.Select(a => Button<GuildButton>(guild.TopMenu.transform, a).gameObject.AddComponent<AzureTweener>()).ToArray();
			(guild.topUnitButton, guild.topItemButton, guild.topQuestButton) = (top[0], top[1], top[2]);
			// The unit list is its own panel: the guild switches it off when it closes and on again through the panel. A row each
			// with its hire (a hero's revive), dismiss and info buttons.
			var units = Root<UnitMenuController>();
			units.panel = units.gameObject.AddComponent<UIPanel>();
			units.UnitItems = new[] { Row<UnitItem>(units, "unit1"), Row<UnitItem>(units, "unit2"), Row<UnitItem>(units, "unit3"), Row<UnitItem>(units, "unit4") };
			units.UnitItems2 = new[] { Row<UnitItem>(units, "unit5"), Row<UnitItem>(units, "unit6"), Row<UnitItem>(units, "unit7"), Row<UnitItem>(units, "unit8") };
			units.UnitHeroes = new[] { Row<UnitItemHero>(units, "hero1"), Row<UnitItemHero>(units, "hero2") };
			((UnitItemHero)units.UnitHeroes[1]).heroIndex = UnitItemHero.HERO_INDEX.HERO2;
			units.UnitDuelist = Row<UnitItem>(units, "duelist");
			// The unit status window: its tabs, train, and the skill upgrade in the skill page; the confirm window.
			var status = Root<UnitStatusMenuController>();
			Backdrop(status.panel = Window(status, "panel"), "backdrop");
			guild.UnitStatusMenu = status.panel.gameObject;
			(status.skill1Button, status.skill2Button, status.equipmentButton) = (StatusButton(status.panel, UnitStatusMenuButton.ACTION.TAB_SKILL1),
				StatusButton(status.panel, UnitStatusMenuButton.ACTION.TAB_SKILL2), StatusButton(status.panel, UnitStatusMenuButton.ACTION.TAB_EQUIPMENT));
			status.trainButton = StatusButton(status.panel, UnitStatusMenuButton.ACTION.CONFIRM_UNIT);
			status.skillRoot = Child<UIWidget>(status.panel, "skillRoot").gameObject;
			status.skillUpgradeButton = StatusButton(status.skillRoot.transform, UnitStatusMenuButton.ACTION.CONFIRM_SKILL);
			status.ConfirmWindow = Window(status.panel, "ConfirmWindow").transform;
			status.confirmOKButton = StatusButton(status.ConfirmWindow, UnitStatusMenuButton.ACTION.CONFIRM_OK);
			StatusButton(status.ConfirmWindow, UnitStatusMenuButton.ACTION.CONFIRM_CLOSE);
			// The item shop: an item each, and the description's buy button.
			var items = Root<GuildItemMenuController>();
			Backdrop(items.panel = Window(items, "panel"), "backdrop");
			guild.ItemMenu = items.panel.gameObject;
			items.Items = ZenvonixData.ItemDictionary.Keys.Select(id => { var b = Child<GuildItemButton>(items.panel, "item" + id); b.ItemID = id; return b; }).ToArray();
			items.BuyButton = Button<GuildItemDescriptionButton>(items.panel, GuildItemDescriptionButton.ACTION.BUY).gameObject.AddComponent<UIButton>();
			// The guild's back button (its action follows the menu open) over its menus; the dismiss prompt and the quest window over it.
			guild.backButtonController = Child<GuildButton>(guild.GuildPanel, "back");
			guild.BackButton = guild.backButtonController.gameObject.AddComponent<UIButton>();
			var expel = Window(units, "ExpelWindow");
			Backdrop(expel, "backdrop");
			units.ExpelWindow = expel.gameObject;
			Button<UnitMenuButton>(expel, UnitMenuButton.ACTION.UNIT_EXPEL_OK);
			Button<UnitMenuButton>(expel, UnitMenuButton.ACTION.UNIT_EXPEL_CANCEL);
			var quest = Root<GuildQuestController>();
			Backdrop(quest.panel = Window(quest, "panel"), "backdrop");
			quest.heroNames = new[] { Child<UILabel>(quest.panel, "heroName1"), Child<UILabel>(quest.panel, "heroName2") };
			for (int i = 0; i < 2; i++) Child<GuildQuestSelectHeroButton>(quest.panel, "hero" + (i + 1)).heroIndex = i;
			Child<GuildQuestBeginButton>(quest.panel, "begin");
			Button<GuildButton>(quest.panel, GuildButton.ACTION.HIDE_QUEST);
			// The notice of no EP left for a quest, over the quest window, with its close button.
			var noEP = Root<NotEnoughEPController>();
			Backdrop(noEP.panel = Window(noEP, "panel"), "backdrop");
			Child<NotEnoughCloseButton>(noEP.panel, "close");
			// The options: resume, leave saving (after the prompt) or not.
			var option = Root<OptionPanelController>();
			var options = Window(option, "OptionPanel");
			Backdrop(options, "backdrop");
			option.OptionPanel = options.gameObject;
			foreach (var a in new[] { OptionButton.ACTION.Resume, OptionButton.ACTION.MainMenu, OptionButton.ACTION.MainMenuNoSave })
				Button<OptionButton>(options, a).gameObject.AddComponent<UIButton>();
			// The end screens' OK goes back to the main menu (the campaign is over: nothing to save); the victory's share button.
			// Both fade in at the end of the screen's animation.
			var victory = Root<WorldVictoryController>();
			Backdrop(victory.panel = Window(victory, "panel"), "backdrop");
			(victory.ok, victory.okButton) = MenuButton(victory.panel);
			victory.fbShare = Child<FBShareButton>(victory.panel, "fb");
			(victory.fb, victory.fbButton) = (victory.fbShare.gameObject.AddComponent<UIWidget>(), victory.fbShare.gameObject.AddComponent<UIButton>());
			victory.fb.gameObject.SetActive(false);
			var gameOver = Root<WorldGameOverController>();
			Backdrop(gameOver.panel = Window(gameOver, "panel"), "backdrop");
			(gameOver.ok, gameOver.okButton) = MenuButton(gameOver.panel);
			// The resources tour holds every button: each of its panels lies over the map and the HUD.
			foreach (var f in typeof(TutorialWorldResources).GetFields().Where(f => f.FieldType == typeof(UIPanel)))
			{
				var panel = Window(tour, f.Name);
				Backdrop(panel, "backdrop");
				f.SetValue(tour, panel);
			}
		};
		foreach (var (field, n) in new[] { ("EnemyInfoController.sprites", 6), ("WorldController.scoutTweeners", 1), ("WorldController.riotTweeners", 1),
			("WorldController.assassinateTweeners", 1), ("LevelUnitLabelController.labels", 20), ("FortressIconController.iconAttackRed", 6),
			("ArrangeUnitController.circles", 6), ("ArrangeUnitController.levels", 6), ("ArrangeUnitController.sprites", 6),
			("ArrangeUnitController.arrows", 1), ("UnitFormationController.sprites", 6), ("UnitFormationController.levels", 6),
			("UnitStatusMenuController.unitLevel", 5), ("UnitItem.tweeners", 1), ("UnitItem.stars", 5), ("UnitItemHero.lifeBoxes", 3),
			("UnitItemHero.lifeTweeners", 3), ("UnitItemHero.lifeLabels", 3), ("SelectUnitController.stars", 5), ("UnitMenuController.ones", 1),
			("GuildItemMenuController.ones", 1), ("GuildQuestController.heroImages", 2),
			("GuildQuestController.sprites", 2), ("GuildQuestController.circles", 2), ("QuestEventBandit.tweeners", 1),
			("QuestEventThief.tweeners", 1), ("QuestEventVillager.tweeners", 1), ("QuestEventVillager.rewards", 3),
			("QuestEventVillager.rewardTweeners", 3), ("RandomEventMysteriousBox.tweeners", 1), ("RandomEventMysteriousBox.itemSprites", 3),
			("RandomEventMysteriousPotion.tweeners", 1), ("WorldVictoryController.tweeners", 1), ("WorldStage1Popup.tweeners", 1),
			("WorldStage2Popup.tweeners", 1), ("WorldStage2Popup.tweeners2", 1), ("WorldStage2Popup.texts", 2), ("WorldStage3Popup.tweeners", 1),
			("WorldStage5Popup.tweeners", 1), ("WorldStage5Popup.texts", 2), ("WorldStage13Popup.tweeners", 1), ("WorldStage13Popup.labels", 3), ("UnitStatusMenuController.skillLevels", 5) })
			Engine.ArrayLengths[field] = n;
		for (int n = 0; n <= 13; n++) { int stage = n; Engine.Prefabs["Stages/Stage" + n] = () => Stage(stage); }
		if (!worldLaidOut) Engine.SceneLoaded += LayOutWorld;
		worldLaidOut = true;
	}

	static bool worldLaidOut;

	/// <summary>After HidePanels: the bottom panel slides in and the tactics panel, the mode banners and the guild step's blocker are on screen; the pop-ups
	/// are switched on, not faded, so they are opaque (the pop-ups switched off); a screen's labels sit in its panel.</summary>
	static void LayOutWorld(string scene)
	{
		if (scene != "WorldMap1") return;
		UnityEngine.Object.FindObjectOfType<BottomPanelController>().panel.alpha = UnityEngine.Object.FindObjectOfType<CommandPanelController>().panel.alpha = 1;
		var map = UnityEngine.Object.FindObjectOfType<WorldController>();
		map.scoutPanel.alpha = map.riotPanel.alpha = map.assassinatePanel.alpha = UnityEngine.Object.FindObjectOfType<TutorialWorldGuild>().blocker.alpha = 1;
		foreach (var c in new MonoBehaviour[] { UnityEngine.Object.FindObjectOfType<EnemyInfoController>(), UnityEngine.Object.FindObjectOfType<ClockController>(),
			UnityEngine.Object.FindObjectOfType<WorldActionButtonController>(),
			UnityEngine.Object.FindObjectOfType<WeatherInfoButton>(), UnityEngine.Object.FindObjectOfType<FortificationButton>() })
		{
			var panel = (UIPanel)c.GetType().GetField("panel").GetValue(c);
			panel.alpha = 1;
			panel.gameObject.SetActive(false);
		}
		foreach (var c in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			var fields = c.GetType().GetFields();
			if (!(fields.FirstOrDefault(f => f.Name == "panel" || f.Name == "notifPanel")?.GetValue(c) is UIPanel panel)) continue;
			foreach (var f in fields.Where(f => f.FieldType == typeof(UILabel)))
				if (f.GetValue(c) is UILabel label && label.transform.parent == c.transform) label.transform.parent = panel.transform;
			if (panel.transform.parent == c.transform) panel.name = c.GetType().Name;
		}
	}

	/// <summary>A tutorial step's hidden root, with a screen-wide touch area on the GUI layer.</summary>
	static (GameObject, GameObject) TouchArea(Component module)
	{
		var root = new GameObject("root");
		root.transform.parent = module.transform;
		var area = new GameObject("touchArea") { layer = LayerMask.NameToLayer("GUI") };
		area.transform.parent = root.transform;
		area.AddComponent<BoxCollider>().size = new Vector3(100000, 100000, 1);
		root.SetActive(false);
		return (root, area);
	}

	static UIButton StatusButton(Component parent, UnitStatusMenuButton.ACTION action) =>
		Button<UnitStatusMenuButton>(parent, action).gameObject.AddComponent<UIButton>();

	/// <summary>An end screen's OK, hidden until it fades in.</summary>
	static (UIWidget, UIButton) MenuButton(Component panel)
	{
		var ok = Child<OptionButton>(panel, "ok");
		ok.action = OptionButton.ACTION.MainMenuNoSave;
		ok.gameObject.SetActive(false);
		return (ok.gameObject.AddComponent<UIWidget>(), ok.gameObject.AddComponent<UIButton>());
	}

	/// <summary>A leprechaun event's window over the map and the HUD, with its YES and NO.</summary>
	static Collider[] EventWindow(Component module, out UIPanel panel)
	{
		var window = panel = Window(module, "panel");
		Backdrop(window, "backdrop");
		return new[] { RandomEventButton.ACTION.YES, RandomEventButton.ACTION.NO }.Select(a => Button<RandomEventButton>(window, a).collider).ToArray();
	}

	/// <summary>A mode's banner with its off button, off screen.</summary>
	static UIPanel Banner<T>(Component map, object off) where T : Component
	{
		var banner = Child<UIPanel>(map, off.ToString().Split('_')[0].ToLower() + "Panel");
		Button<T>(banner, off);
		(banner.transform.localPosition, banner.widgetsAreStatic) = (new Vector3(0, 5000, 0), true);
		return banner;
	}

	/// <summary>A hero quest with its lines (the scene's text).</summary>
	static T Quest<T>(Component parent, string before, string success, string failure) where T : QuestEventModule
	{
		var quest = Child<T>(parent, typeof(T).Name);
		(quest.PreDialog, quest.SuccessDialog, quest.FailedDialog) = (new[] { before }, new[] { success }, new[] { failure });
		return quest;
	}

	/// <summary>A row of the guild's unit list with its hire button (a hero's revives), its dismiss button (not a hero's) and its
	/// info button, which also opens the status window.</summary>
	static T Row<T>(Component parent, string name) where T : UnitItem
	{
		var row = Child<T>(parent, name);
		UnitMenuButton RowButton(UnitMenuButton.ACTION a) { var b = Button<UnitMenuButton>(row, a); b.unitItem = row; return b; }
		row.buyButtonHandler = RowButton(row is UnitItemHero ? UnitMenuButton.ACTION.UNIT_REVIVE : UnitMenuButton.ACTION.UNIT_BUY);
		row.buyButton = row.buyButtonHandler.gameObject.AddComponent<UIButton>();
		if (!(row is UnitItemHero)) row.expelButton = RowButton(UnitMenuButton.ACTION.UNIT_EXPEL).gameObject.AddComponent<UIButton>();
		RowButton(UnitMenuButton.ACTION.UNIT_INFO).gameObject.AddComponent<GuildButton>().action = GuildButton.ACTION.SHOW_UNIT_STATUS;
		return row;
	}

	/// <summary>The pooled map icon of the scout, riot and assassinate animations.</summary>
	static GameObject Icon()
	{
		var go = new GameObject("icon");
		go.AddComponent<tk2dSprite>();
		go.AddComponent<AzureGrowShrink>();
		go.SetActive(false);
		return go;
	}

	// The map: ruler start sets A (capital, gold, stone, special), B and C, and neutral forts of every difficulty (9: empty).
	static readonly (string name, FORTRESS_TYPE type, int difficulty, int region, float x, float y)[] forts = {
		("A0", FORTRESS_TYPE.CAPITAL, 0, 1, 250, -100), ("A1", FORTRESS_TYPE.GOLD, 0, 1, 250, -300), ("A2", FORTRESS_TYPE.STONE, 0, 1, 0, -300),
		("A3", FORTRESS_TYPE.SPECIAL, 0, 1, 0, -100), ("B0", FORTRESS_TYPE.CAPITAL, 0, 2, 500, 100), ("B1", FORTRESS_TYPE.GOLD, 0, 2, 250, 100),
		("B2", FORTRESS_TYPE.STRONGHOLD, 0, 2, 500, 300), ("C0", FORTRESS_TYPE.CAPITAL, 0, 3, -500, 100), ("C1", FORTRESS_TYPE.STONE, 0, 3, -500, 300),
		("C2", FORTRESS_TYPE.GOLD, 0, 3, -500, -100), ("N0", FORTRESS_TYPE.GOLD, 0, 4, -250, -300), ("N1", FORTRESS_TYPE.STONE, 1, 4, -250, -100),
		("N2", FORTRESS_TYPE.SPECIAL, 2, 3, -250, 100), ("N3", FORTRESS_TYPE.STRONGHOLD, 3, 2, 0, 100), ("N4", FORTRESS_TYPE.GOLD, 4, 3, -250, 300),
		("N5", FORTRESS_TYPE.STONE, 5, 2, 0, 300), ("N6", FORTRESS_TYPE.SPECIAL, 6, 2, 250, 300), ("N7", FORTRESS_TYPE.STRONGHOLD, 9, 1, 500, -300),
	};
	static readonly string[] roads = { "A0-A1", "A0-A3", "A0-B0", "A0-B1", "A1-A2", "A1-N7", "A2-A3", "A2-N0", "A3-N1", "A3-N3", "B0-B1", "B0-B2",
		"B0-N7", "B1-N3", "B1-N6", "B2-N6", "C0-C1", "C0-C2", "C0-N2", "C1-N4", "C2-N1", "C2-N0", "N0-N1", "N1-N2", "N2-N3", "N2-N4", "N3-N5",
		"N4-N5", "N5-N6" };

	/// <summary>Stages/Stage&lt;N&gt;: the StageData with its fortresses, map corners and the four map parts. The tutorial map (0)
	/// has one rival (sets A and B), the others two.</summary>
	static GameObject Stage(int n)
	{
		var data = Root<StageData>();
		var map = new Fortress[forts.Length];
		for (int i = 0; i < forts.Length; i++)
		{
			var f = forts[i];
			map[i] = Child<Fortress>(data, f.name);
			map[i].gameObject.layer = LayerMask.NameToLayer("Fortress");
			map[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
			map[i].transform.localPosition = new Vector3(f.x, f.y, 0);
			(map[i].type, map[i].difficulty, map[i].region, map[i].castleName) = (f.type, f.difficulty, f.region, "Castle" + f.name);
			map[i].neighbors = new Fortress[0];
			map[i].gameObject.AddComponent<FortressFlagAdjuster>().castle = map[i];
		}
		Fortress F(string name) => map[Array.FindIndex(forts, f => f.name == name)];
		foreach (var road in roads)
		{
			var (a, b) = (F(road.Substring(0, 2)), F(road.Substring(3)));
			a.neighbors = a.neighbors.Append(b).ToArray();
			b.neighbors = b.neighbors.Append(a).ToArray();
		}
		data.rulers = new[] {
			new RulerData { fortresses = new[] { F("A0"), F("A1"), F("A2"), F("A3") } },
			new RulerData { fortresses = new[] { F("B0"), F("B1"), F("B2") }, weaponRank = 2 },
			new RulerData { fortresses = new[] { F("C0"), F("C1"), F("C2") } },
		}.Take(n == 0 ? 2 : 3).ToArray();
		data.MapParts = Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => new GameObject("map" + i));
		foreach (var part in data.MapParts) part.transform.parent = data.transform;
		(data.topLeft, data.bottomRight) = (new GameObject("topLeft").transform, new GameObject("bottomRight").transform);
		(data.topLeft.parent, data.bottomRight.parent) = (data.transform, data.transform);
		(data.topLeft.localPosition, data.bottomRight.localPosition) = (new Vector3(-1000, 600, 0), new Vector3(1000, -600, 0));
		return data.gameObject;
	}
}
