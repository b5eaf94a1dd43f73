// Scenes SplashSetup and MainMenu, and the prefabs _Communicator and _Loading.
using System;
using System.Linq;
using UnityEngine;

public static partial class SceneTable
{
	static void RegisterBoot()
	{
		Engine.Scenes["SplashSetup"] = () => {
			Roots(typeof(ZenvonixData), typeof(PlayerController), typeof(AzureGoogleAnalytics));
			var splash = Root<SplashMenuController>();
			splash.flash = Child<AzureScaleTweener>(splash, "flash");
			// Hidden until the artwork cannot be read.
			splash.errorPanel = Child<UIPanel>(splash, "errorPanel").gameObject;
			splash.errorPanel.SetActive(false);
		};
		// The equipment panels' six stat lines; the animations' item slots; the achievements' one page.
		foreach (var type in new[] { "MainEquipmentMenuController", "SelectHeroDetailController", "ShopFusionController" })
			Engine.ArrayLengths[type + ".equipDescs"] = Engine.ArrayLengths[type + ".itemStats"] = 6;
		Engine.ArrayLengths["FusionAnimationController.positionTweeners"] = 2;
		Engine.ArrayLengths["SpecialFusionAnimationController.positionTweeners"] = Engine.ArrayLengths["SpecialFusionAnimationController.items"] = 3;
		Engine.ArrayLengths["ShopFusionSpecialController.items"] = Engine.ArrayLengths["ShopFusionSpecialController.materials"] = 3;
		Engine.ArrayLengths["AchievementController.groups"] = 1;
		Engine.Scenes["MainMenu"] = () => {
			// The main screen's buttons, laid first: the backdrops and screens laid after them lie over them.
			var home = new GameObject("mainScreen").transform;
			foreach (var a in new[] { MainMenuButton.ACTION.RANK_INFO, MainMenuButton.ACTION.SHOW_SHOP_JEWEL, MainMenuButton.ACTION.SHOW_SHOP,
				MainMenuButton.ACTION.SHOW_SELECT_HERO, MainMenuButton.ACTION.SHOW_BATTLE_TOP, MainMenuButton.ACTION.SHOW_ACHIEVEMENT,
				MainMenuButton.ACTION.SHOW_CREDITS, MainMenuButton.ACTION.PVP_SHOW, MainMenuButton.ACTION.FB_LIKE_REDIRECT,
				MainMenuButton.ACTION.DEBUG_GETGP, MainMenuButton.ACTION.DEBUG_GETJEWEL })
				Button<MainMenuButton>(home, a);
			// The menu's background, hidden until a screen shows it: its dark and plain layers lie over the main screen.
			var menu = Root<MainMenuController>();
			menu.backgroundPanel = Child<UIPanel>(menu, "backgroundPanel");
			(menu.darkTransparentBackground, menu.plainBackground) = (Backdrop(menu.backgroundPanel, "darkTransparentBackground"), Backdrop(menu.backgroundPanel, "plainBackground"));
			menu.backgroundPanel.gameObject.SetActive(false);
			Roots(typeof(PlayerController), typeof(AzureAdMobAds), typeof(AndroidBackButtonController),
				typeof(ShopJewelController), typeof(ShopController),
				typeof(OpenBoxController), typeof(ShopFusionHelpController), typeof(FusionAnimationController),
				typeof(SelectMapController), typeof(SelectHeroSkirmishController), typeof(BattleTopController),
				typeof(SelectUnitDungeonController), typeof(PVPController), typeof(CreditsController),
				typeof(MainMenuNotifController), typeof(MainMenuEventPanelController), typeof(MainMenuPopupController),
				typeof(NewUnitNotifController), typeof(NewModeNotifController), typeof(NewMapNotifController),
				typeof(NotEnoughJewelController), typeof(UpgradeBonusController), typeof(MainMenuEmeraldController),
				typeof(MainMenuSapphireController), typeof(AchievementNotification), typeof(MainMenuRotator));
			Root<TutorialModuleGreetings>().moduleID = 1;
			// The scenery turns when a drag starts on its backdrop, which covers the screen.
			Root<MainMenuRotatorDrag>().gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			// The rank window: its panel is the root that opens and closes.
			var rank = Root<RankInfoController>();
			rank.panel = Child<UIPanel>(rank, "infoRoot");
			rank.infoRoot = rank.panel.gameObject;
			rank.infoRoot.SetActive(false);
			var select = Root<SelectHeroController>();
			select.panel = Child<UIPanel>(select, "panel");
			select.heroes = ZenvonixConstants.DATA_HERO.Keys.Select(id => {
				var b = Child<SelectHeroButton>(select, "hero" + id);
				b.unitID = id;
				b.gameObject.AddComponent<UI2DSprite>();
				return b;
			}).ToArray();
			// The map menu: a set each of tutorial, normal, hard and boss cards, each card with its begin and give-up buttons; the
			// confirm button keeps the map chosen for the new campaign, whose two heroes fill the skirmish screen's two slots.
			var maps = UnityEngine.Object.FindObjectOfType<SelectMapController>();
			maps.panel = Child<UIPanel>(maps, "panel");
			maps.mapSets = ZenvonixConstants.MAP_NAMES.Keys.GroupBy(s => s == 0 ? 0 : s == ZenvonixConstants.STAGES.BOSS1 ? 3 : ZenvonixConstants.MAP_NAMES[s].EndsWith("(Hard)") ? 2 : 1)
				.OrderBy(g => g.Key).Select(g => {
					var set = Child<SelectMapSet>(maps.panel, "set" + g.Key);
					set.maps = g.Select(s => {
						var card = Child<SelectMapItem>(set, s.ToString());
						card.map = s;
						card.beginButton = Child<SelectMapItemButton>(card, s.ToString());
						card.beginButton.gameObject.AddComponent<UISprite>();
						card.beginLabel = Child<UILabel>(card.beginButton, "beginLabel");
						card.giveUpButton = Button<SelectMapItemButton>(card, SelectMapItemButton.ACTION.SHOW_GIVE_UP).gameObject;
						card.beginButton.map = card.giveUpButton.GetComponent<SelectMapItemButton>().map = card;
						return card;
					}).ToArray();
					set.dots = set.maps.Select(m => Child<UISprite>(set, "dot")).ToArray();
					return set;
				}).ToArray();
			maps.buttonConfirmCampaign = Button<SelectMapItemButton>(maps, SelectMapItemButton.ACTION.CONFIRM_NEW_GAME);
			foreach (var f in new[] { "sprites", "circles", "helpers" }) Engine.ArrayLengths["SelectHeroSkirmishController." + f] = 2;
			// The skirmish screen: a list item a hero (hidden while locked), and BEGIN under its disabler until two are picked.
			var skirmish = UnityEngine.Object.FindObjectOfType<SelectHeroSkirmishController>();
			skirmish.grid = Child<UIGrid>(skirmish.panel = Child<UIPanel>(skirmish, "panel"), "grid");
			foreach (var id in ZenvonixConstants.DATA_HERO.Keys) Child<SelectHeroItemButton>(skirmish.grid, "hero" + id).unitID = id;
			skirmish.disabler = Overlay(Button<SelectMapItemButton>(skirmish.panel, SelectMapItemButton.ACTION.BEGIN_SKIRMISH), "disabler");
			var chests = Root<ShopChestController>();
			foreach (ShopChestButton.ACTION a in Enum.GetValues(typeof(ShopChestButton.ACTION))) Button<ShopChestButton>(chests, a);
			// The hero detail window sits in the hero screen, which closes it with itself; its labels sit in its own panel, which it
			// switches off while the equipment menu is open.
			var detail = Child<SelectHeroDetailController>(select.panel, nameof(SelectHeroDetailController));
			detail.panel = Child<UIPanel>(detail, nameof(SelectHeroDetailController));
			foreach (var f in typeof(SelectHeroDetailController).GetFields().Where(f => f.FieldType == typeof(UILabel)))
				f.SetValue(detail, Child<UILabel>(detail.panel, f.Name));
			detail.equipDescs = Enumerable.Range(0, 6).Select(i => Child<UILabel>(detail.panel, "equipDescs" + i)).ToArray();
			var equipMenu = Root<MainEquipmentMenuController>();
			equipMenu.tabs = Tabs(equipMenu.panel = Child<UIPanel>(equipMenu, "panel"), out equipMenu.equipmentRoot);
			var fusion = Root<ShopFusionController>();
			fusion.tabs = Tabs(fusion.panel = Child<UIPanel>(fusion, "panel"), out fusion.equipmentRoot);
			fusion.fuseButton = Button<ShopFusionFuseButton>(fusion, ShopFusionFuseButton.ACTION.TRY_FUSE).gameObject;
			fusion.confirmPanel = Child<UIPanel>(fusion, "confirmPanel");
			Button<ShopFusionFuseButton>(fusion.confirmPanel, ShopFusionFuseButton.ACTION.CONFIRM_FUSE).gameObject.AddComponent<UIButton>();
			Button<ShopFusionFuseButton>(fusion.confirmPanel, ShopFusionFuseButton.ACTION.CANCEL_FUSE).gameObject.AddComponent<UIButton>();
			// Special fusion: a button a recipe, the first one chosen; create, confirm and cancel.
			var special = Root<ShopFusionSpecialController>();
			special.buttons = ZenvonixData.FusionDictionary.Keys.Select(id => {
				var b = Child<ShopFusionSpecialButton>(special, "recipe" + id);
				b.id = id;
				return b;
			}).ToArray();
			special.lastButton = special.buttons[0];
			special.createButtonCollider = (BoxCollider)Button<ShopFusionSpecialConfirmButton>(special, ShopFusionSpecialConfirmButton.ACTION.SHOW_CONFIRM).collider;
			special.confirmButtons = new[] { ShopFusionSpecialConfirmButton.ACTION.CONFIRM, ShopFusionSpecialConfirmButton.ACTION.HIDE_CONFIRM }
				.Select(a => Button<ShopFusionSpecialConfirmButton>(special, a).gameObject.AddComponent<UIButton>()).ToArray();
			special.blocker = Child<BoxCollider>(special, "blocker"); // laid over the recipes and buttons: on while the panel fades
			// Achievements: an item each, with its claim button and its progress box.
			var achievements = Root<AchievementController>();
			achievements.scroll = Child<UIScrollView>(achievements, "scroll");
			foreach (ZenvonixAchievement.Achievement a in Enum.GetValues(typeof(ZenvonixAchievement.Achievement)))
			{
				var item = Child<AchievementItem>(achievements.scroll, a.ToString());
				item.achievementID = a;
				item.claimButton = Child<AchievementClaimButton>(item, "claimButton").gameObject;
				item.claimButton.AddComponent<UISprite>();
				item.progress = Child<UILabel>(Child<UIWidget>(item, "progressBox"), "progress");
			}
			// The tutorial's steps: the hero list, hero 9 (the only one without equipment), status, equip, the amulet, back.
			var tutorial = Root<TutorialModuleEquipHero>();
			tutorial.moduleID = 2;
			tutorial.heroesButton = new[] { home.Find("SHOW_SELECT_HERO").GetComponent<Collider>() };
			tutorial.backButton = new[] { Button<MainMenuButton>(select, MainMenuButton.ACTION.HIDE_SELECT_HERO).collider };
			tutorial.heroButton = new[] { select.heroes.First(h => h.unitID == 9).collider };
			tutorial.statusButton = new[] { Button<SelectHeroDetailButton>(select, SelectHeroDetailButton.ACTION.SHOW).collider };
			tutorial.equipButton = new[] { Button<SelectHeroDetailButton>(detail.panel, SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP).collider };
			tutorial.equipWeaponButton = new[] { Button<SelectHeroDetailButton>(equipMenu, SelectHeroDetailButton.ACTION.EQUIP).collider };
			// Each pointer sits in its own holder, which the tutorial turns on and off.
			tutorial.pointer1 = Pointer(tutorial, "pointer1");
			tutorial.pointer2 = Pointer(tutorial, "pointer2");
			tutorial.pointerEq = Pointer(tutorial, "pointerEq");
			tutorial.pointerWep = Pointer(tutorial, "pointerWep");
			tutorial.pointerBack = Pointer(tutorial, "pointerBack");
			// The battle menu: the maps, the dungeon's button (unlock, then assemble) and lock, and its unlock prompt; back.
			var top = UnityEngine.Object.FindObjectOfType<BattleTopController>();
			top.panel = Child<UIPanel>(top, "panel");
			Button<MainMenuButton>(top.panel, MainMenuButton.ACTION.SHOW_MAPS);
			top.dungeonButton = Button<MainMenuButton>(top.panel, MainMenuButton.ACTION.SHOW_UNLOCK_DUNGEON);
			top.dungeonLock = Child<UISprite>(top.panel, "dungeonLock").gameObject;
			Button<MainMenuButton>(top.panel, MainMenuButton.ACTION.HIDE_BATTLE_TOP);
			top.unlockConfirm = Child<UIPanel>(top.panel, "unlockConfirm");
			Button<MainMenuButton>(top.unlockConfirm, MainMenuButton.ACTION.UNLOCK_DUNGEON);
			Button<MainMenuButton>(top.unlockConfirm, MainMenuButton.ACTION.HIDE_UNLOCK_DUNGEON);
			top.unlockConfirm.gameObject.SetActive(false);
			top.panel.gameObject.SetActive(false);
			// The dungeon squad screen, hidden until shown, over the main menu: back, the pick list (an item a player unit) in its
			// scroll, six slots, BEGIN under its disabler until six units are picked, the milestones.
			var dungeon = UnityEngine.Object.FindObjectOfType<SelectUnitDungeonController>();
			Backdrop(dungeon.panel = Child<UIPanel>(dungeon, "panel"), "backdrop");
			Button<MainMenuButton>(dungeon.panel, MainMenuButton.ACTION.HIDE_ASSEMBLE_DUNGEON);
			dungeon.grid = Child<UIGrid>(dungeon.scroll = Child<UIScrollView>(dungeon.panel, "scroll"), "grid");
			foreach (var id in ZenvonixData.UnitDictionary.Keys.Where(id => ZenvonixData.UnitDictionary[id].Category < ZenvonixConstants.UNIT_CATEGORY_HERO || ZenvonixConstants.DATA_HERO.ContainsKey(id)))
				Child<SelectUnitDungeonItem>(dungeon.grid, "unit" + id).unitID = id;
			foreach (var f in new[] { "sprites", "circles", "helpers" }) Engine.ArrayLengths["SelectUnitDungeonController." + f] = 6;
			(Engine.ArrayLengths["DungeonInfoPopup.tweeners"], Engine.ArrayLengths["DungeonInfoPopup.texts"]) = (1, 2);
			dungeon.disabler = Overlay(Button<SelectUnitDungeonButton>(dungeon.panel, SelectUnitDungeonButton.ACTION.BEGIN), "disabler");
			Button<SelectUnitDungeonButton>(dungeon.panel, SelectUnitDungeonButton.ACTION.REWARD_SHOW);
			// The milestones' panel, hidden until shown, over the squad: back, and the paper (hidden while a reward opens) with a row
			// a milestone, the best wave and the claim, under its blocker until the wave is reached.
			dungeon.rewards = new[] { (5, 1, "Uncommon Chest"), (10, 2, "Rare Chest"), (20, 6, "Mystery Chest"), (30, ZenvonixConstants.HERO_REWARD_DUNGEON, "Amdier") }
				.Select(r => new PlayerReward { Requirement = r.Item1, RewardValue = r.Item2, RewardName = r.Item3,
					RewardType = r.Item2 == ZenvonixConstants.HERO_REWARD_DUNGEON ? PlayerReward.Type.Hero : PlayerReward.Type.Equipment }).ToArray();
			Backdrop(dungeon.rewardPanel = Child<UIPanel>(dungeon, "rewardPanel"), "backdrop");
			dungeon.rewardBack = Button<SelectUnitDungeonButton>(dungeon.rewardPanel, SelectUnitDungeonButton.ACTION.REWARD_HIDE).gameObject;
			var paper = dungeon.rewardPaper = Child<UIWidget>(dungeon.rewardPanel, "rewardPaper");
			dungeon.rewardFrames = dungeon.rewards.Select((r, i) => Child<UISprite>(paper, "reward" + i)).ToArray();
			(dungeon.rewardRequirements, dungeon.rewardLabels) = (dungeon.rewardFrames.Select(f => Child<UILabel>(f, "requirement")).ToArray(),
				dungeon.rewardFrames.Select(f => Child<UILabel>(f, "label")).ToArray());
			(dungeon.currentBest, dungeon.bestRequirement) = (Child<UILabel>(paper, "currentBest"), Child<UILabel>(paper, "bestRequirement"));
			// The rows' colours: the next milestone white, the later ones grey, the claimed ones dark.
			(dungeon.textColorCurrent, dungeon.textColorDisabled, dungeon.textColorClaimed) =
				(dungeon.frameColorCurrent, dungeon.frameColorDisabled, dungeon.frameColorClaimed) = (Color.white, Color.gray, Color.black);
			dungeon.claimButton = Button<SelectUnitDungeonButton>(paper, SelectUnitDungeonButton.ACTION.REWARD_CLAIM).gameObject;
			dungeon.claimBlocker = Overlay(dungeon.claimButton.transform, "claimBlocker");
			dungeon.panel.gameObject.SetActive(false);
			dungeon.rewardPanel.gameObject.SetActive(false);
			// PVP: four formation slots, three ranking rows, the medal rewards (the scene's table), a button a unit the player
			// can field, the buttons bound to PVPController on its panels, and its windows, hidden until shown.
			var pvp = UnityEngine.Object.FindObjectOfType<PVPController>();
			foreach (var f in new[] { "units", "circles", "enemyUnits", "enemyCircles" }) Engine.ArrayLengths["PVPController." + f] = 4;
			Engine.ArrayLengths["PVPController.rankItems"] = 3;
			pvp.rewards = new[] { (10, PlayerReward.Type.Sapphire, 20, "20 Sapphires"), (50, PlayerReward.Type.Equipment, 1, "Uncommon Chest"),
				(175, PlayerReward.Type.Equipment, 2, "Rare Chest"), (400, PlayerReward.Type.Sapphire, 100, "100 Sapphires"),
				(725, PlayerReward.Type.Equipment, 6, "Mystery Chest"), (1500, PlayerReward.Type.Hero, ZenvonixConstants.HERO_REWARD_PVP, "Anthara") }
				.Select(r => new PlayerReward { Requirement = r.Item1, RewardType = r.Item2, RewardValue = r.Item3, RewardName = r.Item4 }).ToArray();
			foreach (var f in new[] { "rewardRequirements", "rewardLabels", "rewardFrames", "rewardMedals" }) Engine.ArrayLengths["PVPController." + f] = pvp.rewards.Length;
			pvp.panel = Child<UIPanel>(pvp, "panel");
			pvp.unitButtons = ZenvonixData.UnitDictionary.Keys.Where(id => ZenvonixData.UnitDictionary[id].Category < ZenvonixConstants.UNIT_CATEGORY_HERO || ZenvonixConstants.DATA_HERO.ContainsKey(id)).Select(id => {
				var b = Child<SelectUnitPVPItem>(pvp.panel, "unit" + id);
				b.unitID = id;
				return b;
			}).ToArray();
			(pvp.battleButton, pvp.rewardButton, pvp.rankingButton) = (Button<PVPNavigationButton>(pvp.panel, PVPController.Page.Front).gameObject.AddComponent<UIButton>(),
				Button<PVPNavigationButton>(pvp.panel, PVPController.Page.Reward).gameObject.AddComponent<UIButton>(),
				Button<PVPNavigationButton>(pvp.panel, PVPController.Page.Ranking).gameObject.AddComponent<UIButton>());
			pvp.inputPanel = Child<UIPanel>(pvp, "inputPanel");
			pvp.teamName = Child<UILabel>(pvp.inputPanel, "teamName");
			pvp.teamName.text = "Tap here";
			Child<PVPConfirmTeamButton>(pvp.inputPanel, "confirm");
			pvp.winPanel = Child<UIPanel>(pvp, "winPanel");
			pvp.infoText = Child<UILabel>(pvp.winPanel, "infoText");
			pvp.notEnoughPanel = Child<UIPanel>(pvp, "notEnoughPanel");
			pvp.confirmRefreshPanel = Child<UIPanel>(pvp, "confirmRefreshPanel");
			foreach (var (parent, name, call) in new (Component, string, EventDelegate.Callback)[] { (pvp.inputPanel, "PromptName", pvp.PromptName),
				(pvp.panel, "ShowFormation", pvp.ShowFormation), (pvp.panel, "HideFormation", pvp.HideFormation), (pvp.panel, "ShowFormationEnemy", pvp.ShowFormationEnemy),
				(pvp.panel, "RefreshEnemy", pvp.RefreshEnemy), (pvp.panel, "DoBattle", pvp.DoBattle), (pvp.panel, "Claim", pvp.Claim),
				(pvp.panel, "NextRankPage", pvp.NextRankPage), (pvp.panel, "PrevRankPage", pvp.PrevRankPage), (pvp.panel, "ShowConfirmRefresh", pvp.ShowConfirmRefresh),
				(pvp.confirmRefreshPanel, "RefreshTickets", pvp.RefreshTickets), (pvp.notEnoughPanel, "HideNotEnoughTicket", pvp.HideNotEnoughTicket),
				(pvp.winPanel, "HideWindow", () => pvp.SendMessage("HideWindow")) })
				Child<UIButton>(parent, name).onClick.Add(new EventDelegate(call));
			pvp.claimButton = pvp.panel.transform.Find("Claim").gameObject;
			// Blockers over the claim (medals short), the enemy refresh (cooling down) and the formation's save (DoBattle checks the tickets itself).
			(pvp.claimBlocker, pvp.refreshBlocker, pvp.saveBlocker) = (Overlay(pvp.claimButton.transform, "claimBlocker"),
				Overlay(pvp.panel.transform.Find("RefreshEnemy"), "refreshBlocker"), Overlay(pvp.panel.transform.Find("HideFormation"), "saveBlocker"));
			pvp.promptRefreshButton = pvp.panel.transform.Find("ShowConfirmRefresh").GetComponent<Collider>();
			foreach (var p in new[] { pvp.panel, pvp.inputPanel, pvp.winPanel, pvp.conPanel = Child<UIPanel>(pvp, "conPanel"), pvp.notEnoughPanel, pvp.confirmRefreshPanel })
				p.gameObject.SetActive(false);
		};
		Engine.Prefabs["Prefabs/_Communicator"] = () => Root(typeof(Communicator)).gameObject;
		Engine.Prefabs["Prefabs/_Loading"] = () => {
			var loading = Root<LoadingController>();
			loading.panel = Child<UIPanel>(loading, "LoadingRoot");
			loading.LoadingRoot = loading.panel.gameObject;
			loading.tipsText = Child<UILabel>(loading.panel, "tipsText");
			return loading.gameObject;
		};
	}

	/// <summary>A button of that type with that action.</summary>
	static T Button<T>(Component parent, object action) where T : Component
	{
		var button = Child<T>(parent, action.ToString());
		typeof(T).GetField("action").SetValue(button, action);
		return button;
	}

	/// <summary>An equipment tab a rarity, each item a slot, in the root the menu switches on when it opens (the items refresh
	/// when enabled).</summary>
	static MainEquipmentTab[] Tabs(Component parent, out GameObject root)
	{
		var equipmentRoot = root = new GameObject("equipmentRoot");
		root.transform.parent = parent.transform;
		root.SetActive(false);
		return ZenvonixData.Equipments.Select((items, r) => {
			var tab = Child<MainEquipmentTab>(equipmentRoot.transform, "tab" + (r + 1));
			tab.items = items.Select(e => { var item = Child<MainEquipmentItem>(tab, "item" + e.ID); item.id = e.ID; return item; }).ToArray();
			return tab;
		}).ToArray();
	}

	static UIWidget Pointer(Component parent, string name)
	{
		var holder = new GameObject(name);
		holder.transform.parent = parent.transform;
		return Child<UIWidget>(holder.transform, "pointer");
	}
}
