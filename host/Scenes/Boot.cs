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
		// The animations' item slots; the achievements' one page.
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
			Child<ResetButton>(home, "ResetButton");
			// The menu's background, hidden until a screen shows it: its dark and plain layers lie over the main screen.
			var menu = Root<MainMenuController>();
			menu.backgroundPanel = Child<UIPanel>(menu, "backgroundPanel");
			(menu.darkTransparentBackground, menu.plainBackground) = (Backdrop(menu.backgroundPanel, "darkTransparentBackground"), Backdrop(menu.backgroundPanel, "plainBackground"));
			menu.backgroundPanel.gameObject.SetActive(false);
			Roots(typeof(PlayerController), typeof(AzureAdMobAds), typeof(AndroidBackButtonController), typeof(ShopFusionHelpController),
				typeof(SelectMapController), typeof(SelectHeroSkirmishController), typeof(BattleTopController),
				typeof(SelectUnitDungeonController), typeof(PVPController), typeof(MainMenuNotifController), typeof(MainMenuPopupController),
				typeof(MainMenuEmeraldController), typeof(MainMenuSapphireController), typeof(AchievementNotification), typeof(MainMenuRotator));
			// The tutorial's greeting: a dialog over the main screen.
			var greeting = Root<TutorialModuleGreetings>();
			greeting.moduleID = 1;
			Backdrop(greeting.panel = Child<UIPanel>(greeting, "panel"), "background");
			greeting.panel.gameObject.SetActive(false);
			// The scenery turns when a drag starts on its backdrop, which covers the screen.
			Root<MainMenuRotatorDrag>().gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
			// The rank window: its panel is the root that opens and closes, with a boost button a stat and their prompt. The level-up's
			// sapphires fly over it (their panel is only switched on).
			var rank = Root<RankInfoController>();
			rank.panel = Child<UIPanel>(rank, "infoRoot");
			rank.infoRoot = rank.panel.gameObject;
			Backdrop(rank.panel, "background");
			Labels(rank, rank.panel, "infoLevel", "infoTitle", "infoGP", "infoHP", "infoDMG", "infoEVA", "infoACC");
			Button<MainMenuButton>(rank.panel, MainMenuButton.ACTION.CLOSE_RANK_INFO);
			foreach (UpgradeBonus.STATS s in Enum.GetValues(typeof(UpgradeBonus.STATS))) Child<UpgradeBonusButton>(rank.panel, s.ToString()).stat = s;
			var upgrade = Root<UpgradeBonusController>();
			Backdrop(upgrade.panel = Child<UIPanel>(rank.panel, "upgradePanel"), "background");
			Labels(upgrade, upgrade.panel, "title", "desc", "costLabel");
			Button<UpgradeBonusConfirmButton>(upgrade.panel, UpgradeBonusConfirmButton.ACTION.CONFIRM);
			Button<UpgradeBonusConfirmButton>(upgrade.panel, UpgradeBonusConfirmButton.ACTION.CANCEL);
			upgrade.panel.gameObject.SetActive(false);
			rank.infoRoot.SetActive(false);
			var bonus = rank.levelBonus = Root<LevelUpBonusController>();
			Labels(bonus, bonus.panel = Child<UIPanel>(bonus, "panel"), "sapValue");
			bonus.panel.gameObject.SetActive(false);
			// The hero screen: two pages, each with its button (and the button's blacker, on while the page is not shown) and half the
			// heroes, a button a hero; the status and back buttons, and the detail window. The detail's labels sit in its panel,
			// which it switches off while the equipment menu is open: those of each tab in the tab's root, the equipment's description
			// lines in their stat rows.
			var select = Root<SelectHeroController>();
			select.panel = Child<UIPanel>(select, "panel");
			Backdrop(select.panel, "background");
			Labels(select, select.panel, "heroName", "rangeLabel");
			select.pages = new[] { 1, 2 }.Select(p => {
				var b = Child<SelectHeroPageButton>(select.panel, "pageButton" + p);
				(b.page, b.blacker) = (p, Child<UIWidget>(b, "blacker"));
				return Child<UIWidget>(select.panel, "page" + p).gameObject;
			}).ToArray();
			int half = (ZenvonixConstants.DATA_HERO.Count + 1) / 2;
			select.heroes = ZenvonixConstants.DATA_HERO.Keys.Select((id, i) => {
				var b = Child<SelectHeroButton>(select.pages[i / half].transform, "hero" + id);
				b.unitID = id;
				b.gameObject.AddComponent<UI2DSprite>();
				return b;
			}).ToArray();
			var status = Button<SelectHeroDetailButton>(select.panel, SelectHeroDetailButton.ACTION.SHOW);
			var back = Button<MainMenuButton>(select.panel, MainMenuButton.ACTION.HIDE_SELECT_HERO);
			var detail = Child<SelectHeroDetailController>(select.panel, nameof(SelectHeroDetailController));
			detail.panel = Child<UIPanel>(detail, nameof(SelectHeroDetailController));
			Backdrop(detail.panel, "background");
			foreach (var a in new[] { SelectHeroDetailButton.ACTION.SHOW_SKILLS, SelectHeroDetailButton.ACTION.SHOW_EQUIPMENT, SelectHeroDetailButton.ACTION.HIDE })
				Button<SelectHeroDetailButton>(detail.panel, a);
			Labels(detail, detail.panel, "unitName", "hpValue", "apValue", "damageValue", "accValue", "evaValue", "crValue", "cdValue", "apRegenValue", "profileLabel");
			var (skills, equipment) = (Child<UIWidget>(detail.panel, "skillRoot"), Child<UIWidget>(detail.panel, "equipmentRoot"));
			(detail.skillRoot, detail.equipmentRoot) = (skills.gameObject, equipment.gameObject);
			Labels(detail, skills, "skillName1", "skillDescription1", "skillName2", "skillDescription2");
			Labels(detail, equipment, "equipmentName", "equipmentDescription", "equipButtonLabel");
			detail.itemStats = StatRows(equipment, out detail.equipDescs);
			var equip = Button<SelectHeroDetailButton>(equipment, SelectHeroDetailButton.ACTION.EQUIP_UNEQUIP);
			detail.panel.gameObject.SetActive(false);
			select.panel.gameObject.SetActive(false);
			// The equipment menu: its tabs, the chosen item's stat rows, EQUIP (the menu's equipButton, hidden for an item the hero
			// cannot wear) and back to the hero; the hero's details open it (the scene holds no main-screen button for it).
			var equipMenu = Root<MainEquipmentMenuController>();
			equipMenu.tabs = Tabs(equipMenu.panel = Child<UIPanel>(equipMenu, "panel"), out equipMenu.equipmentRoot);
			equipMenu.itemStats = StatRows(equipMenu.panel, out equipMenu.equipDescs);
			Labels(equipMenu, equipMenu.panel, "equipName", "equipButtonLabel");
			var wear = Button<SelectHeroDetailButton>(equipMenu.panel, SelectHeroDetailButton.ACTION.EQUIP);
			equipMenu.equipButton = wear.gameObject.AddComponent<UIButton>();
			Button<SelectHeroDetailButton>(equipMenu.panel, SelectHeroDetailButton.ACTION.HIDE_EQUIP);
			// The tutorial's steps: the hero list, hero 9 (the only one without equipment), status, equip, the amulet, back. Its
			// dialog's background holds the menu until the steps begin.
			var tutorial = Root<TutorialModuleEquipHero>();
			tutorial.moduleID = 2;
			tutorial.background = Backdrop(tutorial.panel = Child<UIPanel>(tutorial, "panel"), "background").GetComponent<Collider>();
			tutorial.panel.gameObject.SetActive(false);
			tutorial.heroesButton = new[] { home.Find("SHOW_SELECT_HERO").GetComponent<Collider>() };
			tutorial.backButton = new[] { back.collider };
			tutorial.heroButton = new[] { select.heroes.First(h => h.unitID == 9).collider };
			tutorial.statusButton = new[] { status.collider };
			tutorial.equipButton = new[] { equip.collider };
			tutorial.equipWeaponButton = new[] { wear.collider };
			// Each pointer sits in its own holder, which the tutorial turns on and off.
			tutorial.pointer1 = Pointer(tutorial, "pointer1");
			tutorial.pointer2 = Pointer(tutorial, "pointer2");
			tutorial.pointerEq = Pointer(tutorial, "pointerEq");
			tutorial.pointerWep = Pointer(tutorial, "pointerWep");
			tutorial.pointerBack = Pointer(tutorial, "pointerBack");
			// The map menu: a set each of tutorial, normal, hard and boss cards, each card with its lock (holding the unlock text), its begin
			// and give-up buttons and its win rewards' labels; the difficulty buttons; back; the new-campaign and give-up prompts (the confirm button keeps the map chosen
			// for the new campaign, whose two heroes fill the skirmish screen's two slots).
			var maps = UnityEngine.Object.FindObjectOfType<SelectMapController>();
			maps.panel = Child<UIPanel>(maps, "panel");
			Backdrop(maps.panel, "background");
			maps.mapSets = ZenvonixConstants.MAP_NAMES.Keys.GroupBy(s => s == 0 ? 0 : s == ZenvonixConstants.STAGES.BOSS1 ? 3 : ZenvonixConstants.MAP_NAMES[s].EndsWith("(Hard)") ? 2 : 1)
				.OrderBy(g => g.Key).Select(g => {
					var set = Child<SelectMapSet>(maps.panel, "set" + g.Key);
					set.maps = g.Select(s => {
						var card = Child<SelectMapItem>(set, s.ToString());
						card.map = s;
						card.unlockDesc = Child<UILabel>(card.lockGroup = Child<UISprite>(card, "lockGroup"), "unlockDesc");
						card.beginButton = Child<SelectMapItemButton>(card, s.ToString());
						card.beginButton.gameObject.AddComponent<UISprite>();
						card.beginLabel = Child<UILabel>(card.beginButton, "beginLabel");
						card.giveUpButton = Button<SelectMapItemButton>(card, SelectMapItemButton.ACTION.SHOW_GIVE_UP).gameObject;
						card.beginButton.map = card.giveUpButton.GetComponent<SelectMapItemButton>().map = card;
						var (exp, jewel) = (card.gameObject.AddComponent<SelectMapRewardExpAdjuster>(), card.gameObject.AddComponent<SelectMapRewardJewelAdjuster>());
						(exp.stage, exp.label, jewel.stage, jewel.label) = (s, Child<UILabel>(card, "rewardExp"), s, Child<UILabel>(card, "rewardJewel"));
						return card;
					}).ToArray();
					set.dots = set.maps.Select(m => Child<UISprite>(set, "dot")).ToArray();
					return set;
				}).ToArray();
			foreach (SelectMapItemButton.ACTION a in Enum.GetValues(typeof(SelectMapItemButton.ACTION)))
				if (a >= SelectMapItemButton.ACTION.SWAP_DIFFICULTY) Button<SelectMapItemButton>(maps.panel, a);
			Button<MainMenuButton>(maps.panel, MainMenuButton.ACTION.HIDE_MAPS);
			Backdrop(maps.confirmPanel = Child<UIPanel>(maps.panel, "confirmPanel"), "background");
			maps.buttonConfirmCampaign = Button<SelectMapItemButton>(maps.confirmPanel, SelectMapItemButton.ACTION.CONFIRM_NEW_GAME);
			Button<SelectMapItemButton>(maps.confirmPanel, SelectMapItemButton.ACTION.CANCEL_NEW_GAME);
			Backdrop(maps.giveUpPanel = Child<UIPanel>(maps.panel, "giveUpPanel"), "background");
			Button<SelectMapItemButton>(maps.giveUpPanel, SelectMapItemButton.ACTION.GIVE_UP);
			Button<SelectMapItemButton>(maps.giveUpPanel, SelectMapItemButton.ACTION.CLOSE_GIVE_UP);
			foreach (var p in new[] { maps.confirmPanel, maps.giveUpPanel, maps.panel }) p.gameObject.SetActive(false);
			foreach (var f in new[] { "sprites", "circles", "helpers" }) Engine.ArrayLengths["SelectHeroSkirmishController." + f] = 2;
			// The skirmish screen: a list item a hero (hidden while locked), an unassign button a slot, BEGIN under its disabler until two
			// are picked, and back.
			var skirmish = UnityEngine.Object.FindObjectOfType<SelectHeroSkirmishController>();
			skirmish.panel = Child<UIPanel>(skirmish, "panel");
			Backdrop(skirmish.panel, "background");
			skirmish.grid = Child<UIGrid>(skirmish.panel, "grid");
			foreach (var id in ZenvonixConstants.DATA_HERO.Keys) Child<SelectHeroItemButton>(skirmish.grid, "hero" + id).unitID = id;
			foreach (SelectHeroSkirmishUnassignButton.INDEX i in Enum.GetValues(typeof(SelectHeroSkirmishUnassignButton.INDEX)))
				Child<SelectHeroSkirmishUnassignButton>(skirmish.panel, i.ToString()).index = i;
			skirmish.disabler = Overlay(Button<SelectMapItemButton>(skirmish.panel, SelectMapItemButton.ACTION.BEGIN_SKIRMISH), "disabler");
			Button<SelectMapItemButton>(skirmish.panel, SelectMapItemButton.ACTION.HIDE_ASSEMBLE_SKIRMISH);
			skirmish.panel.gameObject.SetActive(false);
			// The shop, shown with the menu's background: its top page and its fusion page, each switched on with its tweener.
			var shop = Root<ShopController>();
			shop.shopRoot = (shop.shopPanel = Child<UIPanel>(shop, "shopPanel")).gameObject;
			Backdrop(shop.shopPanel, "background");
			(shop.tweeners, shop.fusionMenuTweeners) = (new[] { Child<AzureTweener>(shop.shopPanel, "top") }, new[] { Child<AzureTweener>(shop.shopPanel, "fusionMenu") });
			foreach (var a in new[] { MainMenuButton.ACTION.SHOW_SHOP_CHEST, MainMenuButton.ACTION.SHOW_FUSION_MENU, MainMenuButton.ACTION.HIDE_SHOP })
				Button<MainMenuButton>(shop.tweeners[0], a);
			// The fusion menu's button wears the new-fusion badge until fusion has been opened.
			Child<NewFusionNotifController>(shop.tweeners[0].transform.Find("SHOW_FUSION_MENU").gameObject.AddComponent<NewFusionNotifButton>(), "badge");
			foreach (var a in new[] { MainMenuButton.ACTION.SHOW_FUSION, MainMenuButton.ACTION.SHOW_FUSION_SAFE, MainMenuButton.ACTION.SHOW_FUSION_SPECIAL, MainMenuButton.ACTION.HIDE_SHOP })
				Button<MainMenuButton>(shop.fusionMenuTweeners[0], a);
			foreach (var o in new[] { shop.tweeners[0].gameObject, shop.fusionMenuTweeners[0].gameObject, shop.shopRoot }) o.SetActive(false);
			// The chest shop (the hero chest in its box, shown while a hero is locked) and the jewel shop.
			var chests = Root<ShopChestController>();
			chests.root = (chests.panel = Child<UIPanel>(chests, "panel")).gameObject;
			Backdrop(chests.panel, "background");
			foreach (var a in new[] { ShopChestButton.ACTION.CHEST_COMMON, ShopChestButton.ACTION.CHEST_UNCOMMON, ShopChestButton.ACTION.CHEST_RARE,
				ShopChestButton.ACTION.CHEST_EPIC, ShopChestButton.ACTION.CHEST_RANDOM_LEGEND })
				Button<ShopChestButton>(chests.panel, a);
			chests.charBox = Child<UIWidget>(chests.panel, "charBox").gameObject;
			Button<ShopChestButton>(chests.charBox.transform, ShopChestButton.ACTION.CHEST_CHARACTER);
			// Each chest's countdown, shown while it runs, with its cancel button.
			foreach (var chest in chests.panel.GetComponentsInChildren<ShopChestButton>(true)) Child<ShopChestCancelButton>(chest.confirm = Child<UIWidget>(chest, "confirm"), "cancel");
			Button<MainMenuButton>(chests.panel, MainMenuButton.ACTION.HIDE_SHOP_CHEST);
			chests.root.SetActive(false);
			var jewels = Root<ShopJewelController>();
			jewels.root = (jewels.panel = Child<UIPanel>(jewels, "panel")).gameObject;
			Backdrop(jewels.panel, "background");
			// Its scroll: the emerald page (the conversions) at the start, the sapphire page (the packs; the fourth doubled by the promo
			// until bought) 4,900 to the right; the page buttons spring the scroll to either.
			jewels.scroll = Child<UIScrollView>(jewels.panel, "scroll");
			var sapphirePage = Child<UIWidget>(jewels.scroll, "sapphirePage");
			foreach (ShopJewelButton.ACTION a in Enum.GetValues(typeof(ShopJewelButton.ACTION))) if (a >= ShopJewelButton.ACTION.SAPPHIRE1)
				Button<ShopJewelButton>(a.ToString().Contains("_TO_") ? jewels.scroll : sapphirePage, a);
			var pack4 = sapphirePage.transform.Find("SAPPHIRE4").GetComponent<ShopJewelButton>();
			var injector = pack4.gameObject.AddComponent<PromoSapphireInjector>();
			Labels(pack4, pack4, "valueLabel");
			(injector.value, injector.promo) = (pack4.valueLabel, Child<UIWidget>(pack4, "promo").gameObject);
			sapphirePage.transform.localPosition = new Vector3(4900, 0, 0); // moved with its packs, once laid
			foreach (ShopJewelNavigationButton.ACTION a in Enum.GetValues(typeof(ShopJewelNavigationButton.ACTION))) Button<ShopJewelNavigationButton>(jewels.panel, a);
			Button<MainMenuButton>(jewels.panel, MainMenuButton.ACTION.HIDE_SHOP_JEWEL);
			jewels.root.SetActive(false);
			// Fusion: its tabs, the chosen item's stat rows, FUSE and back, and its confirm window; the result, closed with CLOSE_FUSION.
			var fusion = Root<ShopFusionController>();
			fusion.tabs = Tabs(fusion.panel = Child<UIPanel>(fusion, "panel"), out fusion.equipmentRoot);
			fusion.itemStats = StatRows(fusion.panel, out fusion.equipDescs);
			Labels(fusion, fusion.panel, "menuTitle", "equipName");
			fusion.fuseButton = Button<ShopFusionFuseButton>(fusion.panel, ShopFusionFuseButton.ACTION.TRY_FUSE).gameObject;
			Labels(fusion, fusion.fuseButton.transform, "equipButtonLabel", "fuseCostLabel");
			Button<MainMenuButton>(fusion.panel, MainMenuButton.ACTION.HIDE_FUSION);
			Button<MainMenuButton>(fusion.panel, MainMenuButton.ACTION.SHOW_FUSION_HELP);
			Backdrop(fusion.confirmPanel = Child<UIPanel>(fusion.panel, "confirmPanel"), "background");
			Labels(fusion, fusion.confirmPanel, "successRate");
			foreach (var a in new[] { ShopFusionFuseButton.ACTION.CONFIRM_FUSE, ShopFusionFuseButton.ACTION.CANCEL_FUSE })
				Button<ShopFusionFuseButton>(fusion.confirmPanel, a).gameObject.AddComponent<UIButton>();
			fusion.confirmPanel.gameObject.SetActive(false);
			fusion.panel.gameObject.SetActive(false);
			// The fusion help, over the fusion screen until a tap closes it.
			var help = UnityEngine.Object.FindObjectOfType<ShopFusionHelpController>();
			Backdrop(help.panel = Child<UIPanel>(help, "panel"), "background");
			help.panel.gameObject.SetActive(false);
			var fused = Root<FusionAnimationController>();
			Backdrop(fused.panel = Child<UIPanel>(fused, "panel"), "background");
			Labels(fused, fused.panel, "fusionResult");
			Button<ShopFusionFuseButton>(fused.panel, ShopFusionFuseButton.ACTION.CLOSE_FUSION);
			fused.panel.gameObject.SetActive(false);
			// Special fusion: a button a recipe, the first one chosen; create and back; its confirm window; the result.
			var special = Root<ShopFusionSpecialController>();
			special.panel = Child<UIPanel>(special, "panel");
			Backdrop(special.panel, "background");
			special.buttons = ZenvonixData.FusionDictionary.Keys.Select(id => {
				var b = Child<ShopFusionSpecialButton>(special.panel, "recipe" + id);
				b.id = id;
				return b;
			}).ToArray();
			special.lastButton = special.buttons[0];
			Labels(special, special.panel, "cost");
			special.createButtonCollider = (BoxCollider)Button<ShopFusionSpecialConfirmButton>(special.panel, ShopFusionSpecialConfirmButton.ACTION.SHOW_CONFIRM).collider;
			Button<MainMenuButton>(special.panel, MainMenuButton.ACTION.HIDE_FUSION_SPECIAL);
			Backdrop(special.confirmPanel = Child<UIPanel>(special.panel, "confirmPanel"), "background");
			special.confirmButtons = new[] { ShopFusionSpecialConfirmButton.ACTION.CONFIRM, ShopFusionSpecialConfirmButton.ACTION.HIDE_CONFIRM }
				.Select(a => Button<ShopFusionSpecialConfirmButton>(special.confirmPanel, a).gameObject.AddComponent<UIButton>()).ToArray();
			special.blocker = Child<BoxCollider>(special.panel, "blocker"); // laid over the recipes and buttons: on while the panel fades
			special.confirmPanel.gameObject.SetActive(false);
			special.panel.gameObject.SetActive(false);
			var specialFused = special.fusionAnim = Root<SpecialFusionAnimationController>();
			Backdrop(specialFused.panel = Child<UIPanel>(specialFused, "panel"), "background");
			Labels(specialFused, specialFused.panel, "fusionResult");
			Button<ShopFusionSpecialConfirmButton>(specialFused.panel, ShopFusionSpecialConfirmButton.ACTION.CLOSE_FUSION);
			specialFused.panel.gameObject.SetActive(false);
			// Achievements: an item each, with its claim button and its progress box; back. Credits and back.
			var achievements = Root<AchievementController>();
			achievements.panel = Child<UIPanel>(achievements, "panel");
			Backdrop(achievements.panel, "background");
			achievements.scroll = Child<UIScrollView>(achievements.panel, "scroll");
			foreach (ZenvonixAchievement.Achievement a in Enum.GetValues(typeof(ZenvonixAchievement.Achievement)))
			{
				var item = Child<AchievementItem>(achievements.scroll, a.ToString());
				item.achievementID = a;
				item.claimButton = Child<AchievementClaimButton>(item, "claimButton").gameObject;
				item.claimButton.AddComponent<UISprite>();
				item.progress = Child<UILabel>(Child<UIWidget>(item, "progressBox"), "progress");
			}
			Button<MainMenuButton>(achievements.panel, MainMenuButton.ACTION.HIDE_ACHIEVEMENT);
			achievements.panel.gameObject.SetActive(false);
			var credits = Root<CreditsController>();
			Backdrop(credits.panel = Child<UIPanel>(credits, "panel"), "background");
			Button<MainMenuButton>(credits.panel, MainMenuButton.ACTION.HIDE_CREDITS);
			credits.panel.gameObject.SetActive(false);
			// The notices on return (new map, unit, mode: each over the main screen until tapped, the unit's until closed) and the promo.
			var (newMap, newUnit, newMode, promo) = (Root<NewMapNotifController>(), Root<NewUnitNotifController>(), Root<NewModeNotifController>(), Root<MainMenuEventPanelController>());
			Backdrop(newMap.panel = Child<UIPanel>(newMap, "panel"), "background");
			Labels(newMap, newMap.panel, "label");
			Backdrop(newUnit.panel = Child<UIPanel>(newUnit, "panel"), "background");
			Labels(newUnit, newUnit.panel, "label");
			Child<NewUnitNotifButton>(newUnit.panel, "close");
			Backdrop(newMode.panel = Child<UIPanel>(newMode, "panel"), "background");
			Backdrop(promo.panel = Child<UIPanel>(promo, "panel"), "background");
			promo.closeButton = Child<MainMenuEventButton>(promo.panel, "close");
			foreach (var p in new[] { newMap.panel, newUnit.panel, newMode.panel, promo.panel }) p.gameObject.SetActive(false);
			// The battle menu: the maps, the dungeon's button (unlock, then assemble) and lock, and its unlock prompt; back.
			var top = UnityEngine.Object.FindObjectOfType<BattleTopController>();
			top.panel = Child<UIPanel>(top, "panel");
			Button<MainMenuButton>(top.panel, MainMenuButton.ACTION.SHOW_MAPS);
			top.dungeonButton = Button<MainMenuButton>(top.panel, MainMenuButton.ACTION.SHOW_UNLOCK_DUNGEON);
			top.dungeonLock = Child<UISprite>(top.panel, "dungeonLock").gameObject;
			Button<MainMenuButton>(top.panel, MainMenuButton.ACTION.HIDE_BATTLE_TOP);
			Backdrop(top.unlockConfirm = Child<UIPanel>(top.panel, "unlockConfirm"), "background");
			top.unlockDesc = Child<UILabel>(top.unlockConfirm, "unlockDesc");
			Button<MainMenuButton>(top.unlockConfirm, MainMenuButton.ACTION.UNLOCK_DUNGEON);
			Button<MainMenuButton>(top.unlockConfirm, MainMenuButton.ACTION.HIDE_UNLOCK_DUNGEON);
			top.unlockConfirm.gameObject.SetActive(false);
			top.panel.gameObject.SetActive(false);
			// The dungeon squad screen, hidden until shown, over the main menu: back, the pick list (an item a player unit) in its
			// scroll, six slots, BEGIN under its disabler until six units are picked, the milestones, help; the help's popup over it.
			var dungeon = UnityEngine.Object.FindObjectOfType<SelectUnitDungeonController>();
			Backdrop(dungeon.panel = Child<UIPanel>(dungeon, "panel"), "backdrop");
			Button<MainMenuButton>(dungeon.panel, MainMenuButton.ACTION.HIDE_ASSEMBLE_DUNGEON);
			dungeon.grid = UnitRows(dungeon.scroll = Child<UIScrollView>(dungeon.panel, "scroll"), "grid");
			foreach (var id in ZenvonixData.UnitDictionary.Keys.Where(id => ZenvonixData.UnitDictionary[id].Category < ZenvonixConstants.UNIT_CATEGORY_HERO || ZenvonixConstants.DATA_HERO.ContainsKey(id)))
				Child<SelectUnitDungeonItem>(dungeon.grid, "unit" + id).unitID = id;
			foreach (var f in new[] { "sprites", "circles", "helpers" }) Engine.ArrayLengths["SelectUnitDungeonController." + f] = 6;
			(Engine.ArrayLengths["DungeonInfoPopup.tweeners"], Engine.ArrayLengths["DungeonInfoPopup.texts"]) = (1, 2);
			dungeon.disabler = Overlay(Button<SelectUnitDungeonButton>(dungeon.panel, SelectUnitDungeonButton.ACTION.BEGIN), "disabler");
			Button<SelectUnitDungeonButton>(dungeon.panel, SelectUnitDungeonButton.ACTION.REWARD_SHOW);
			Button<SelectUnitDungeonButton>(dungeon.panel, SelectUnitDungeonButton.ACTION.HELP);
			var info = dungeon.info = Child<DungeonInfoPopup>(dungeon, "info");
			Backdrop(info.panel = Child<UIPanel>(info, "panel"), "background");
			info.panel.gameObject.SetActive(false);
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
			// PVP: its screen (close, the three page buttons and the pages: front, rewards, ranking), the formation windows over
			// it, and the windows (team name, network error, connecting, no ticket, the refill's confirmation), each hidden until
			// shown; four formation slots; the medal rewards are the scene's table.
			var pvp = UnityEngine.Object.FindObjectOfType<PVPController>();
			foreach (var f in new[] { "units", "circles", "enemyUnits", "enemyCircles" }) Engine.ArrayLengths["PVPController." + f] = 4;
			pvp.rewards = new[] { (10, PlayerReward.Type.Sapphire, 20, "20 Sapphires"), (50, PlayerReward.Type.Equipment, 1, "Uncommon Chest"),
				(175, PlayerReward.Type.Equipment, 2, "Rare Chest"), (400, PlayerReward.Type.Sapphire, 100, "100 Sapphires"),
				(725, PlayerReward.Type.Equipment, 6, "Mystery Chest"), (1500, PlayerReward.Type.Hero, ZenvonixConstants.HERO_REWARD_PVP, "Anthara") }
				.Select(r => new PlayerReward { Requirement = r.Item1, RewardType = r.Item2, RewardValue = r.Item3, RewardName = r.Item4 }).ToArray();
			(pvp.textColorCurrent, pvp.textColorDisabled, pvp.textColorClaimed) = (Color.white, Color.gray, Color.gray);
			pvp.lockedPanel = Child<UIPanel>(pvp, "lockedPanel");
			pvp.panel = Child<UIPanel>(pvp, "panel");
			Backdrop(pvp.panel, "backdrop");
			Button<MainMenuButton>(pvp.panel, MainMenuButton.ACTION.PVP_CLOSE);
			(pvp.battleButton, pvp.rewardButton, pvp.rankingButton) = (Button<PVPNavigationButton>(pvp.panel, PVPController.Page.Front).gameObject.AddComponent<UIButton>(),
				Button<PVPNavigationButton>(pvp.panel, PVPController.Page.Reward).gameObject.AddComponent<UIButton>(),
				Button<PVPNavigationButton>(pvp.panel, PVPController.Page.Ranking).gameObject.AddComponent<UIButton>());
			// The front page: the player's and the rival's data, the tickets, the re-roll's cooldown.
			pvp.frontPanel = Child<UIPanel>(pvp.panel, "frontPanel");
			Labels(pvp, pvp.frontPanel, "playerName", "playerPoints", "playerRank", "playerTicket", "ticketResetLabel", "enemyName", "enemyPoints", "enemyRank", "refreshCooldown");
			// The reward page: the player's medals, a row a reward, the next reward's requirement.
			pvp.currentMedal = Child<UILabel>(pvp.rewardPanel = Child<UIPanel>(pvp.panel, "rewardPanel"), "currentMedal");
			pvp.rewardFrames = pvp.rewards.Select((r, i) => Child<UISprite>(pvp.rewardPanel, "reward" + i)).ToArray();
			(pvp.rewardRequirements, pvp.rewardLabels) = (pvp.rewardFrames.Select(r => Child<UILabel>(r, "requirement")).ToArray(), pvp.rewardFrames.Select(r => Child<UILabel>(r, "name")).ToArray());
			pvp.rewardMedals = pvp.rewardFrames.Select(r => Child<UISprite>(r, "medal")).ToArray();
			pvp.medalRequirement = Child<UILabel>(pvp.rewardPanel, "medalRequirement");
			pvp.sapphireAnim = Child<LevelUpBonusController>(pvp, "sapphireAnim"); // the claimed sapphires, shown over the page
			pvp.sapphireAnim.sapValue = Child<UILabel>(pvp.sapphireAnim.panel = Child<UIPanel>(pvp.sapphireAnim, "panel"), "sapValue");
			// The ranking page: three rows and the player's rank.
			pvp.rankingPanel = Child<UIPanel>(pvp.panel, "rankingPanel");
			pvp.rankItems = Enumerable.Range(0, 3).Select(i => Child<PvpRankItem>(pvp.rankingPanel, "rank" + i)).ToArray();
			pvp.myRankLabel = Child<UILabel>(pvp.rankingPanel, "myRankLabel");
			foreach (var (parent, name, call) in new (Component, string, EventDelegate.Callback)[] { (pvp.frontPanel, "ShowFormation", pvp.ShowFormation),
				(pvp.frontPanel, "ShowFormationEnemy", pvp.ShowFormationEnemy), (pvp.frontPanel, "RefreshEnemy", pvp.RefreshEnemy), (pvp.frontPanel, "DoBattle", pvp.DoBattle),
				(pvp.frontPanel, "ShowConfirmRefresh", pvp.ShowConfirmRefresh), (pvp.rewardPanel, "Claim", pvp.Claim),
				(pvp.rankingPanel, "PrevRankPage", pvp.PrevRankPage), (pvp.rankingPanel, "NextRankPage", pvp.NextRankPage) })
				Child<UIButton>(parent, name).onClick.Add(new EventDelegate(call));
			pvp.claimButton = pvp.rewardPanel.transform.Find("Claim").gameObject;
			pvp.promptRefreshButton = pvp.frontPanel.transform.Find("ShowConfirmRefresh").GetComponent<Collider>();
			// The windows, each with its backdrop first: the formation (a button a unit the player can field, in its grid) and the
			// rival's formation over the pages; the team name, the network error, connecting, no ticket, the refill's confirmation.
			foreach (var (f, parent) in new (string, Component)[] { ("formPanel", pvp.panel), ("enemyFormationPanel", pvp.panel), ("inputPanel", pvp),
				("winPanel", pvp), ("conPanel", pvp), ("notEnoughPanel", pvp), ("confirmRefreshPanel", pvp) })
			{
				var window = Child<UIPanel>(parent, f);
				Backdrop(window, "backdrop");
				typeof(PVPController).GetField(f).SetValue(pvp, window);
			}
			pvp.unitGrid = UnitRows(pvp.formPanel, "unitGrid");
			pvp.unitButtons = ZenvonixData.UnitDictionary.Keys.Where(id => ZenvonixData.UnitDictionary[id].Category < ZenvonixConstants.UNIT_CATEGORY_HERO || ZenvonixConstants.DATA_HERO.ContainsKey(id)).Select(id => {
				var b = Child<SelectUnitPVPItem>(pvp.unitGrid, "unit" + id);
				b.unitID = id;
				return b;
			}).ToArray();
			pvp.teamName = Child<UILabel>(pvp.inputPanel, "teamName");
			pvp.teamName.text = "Tap here";
			Child<PVPConfirmTeamButton>(pvp.inputPanel, "confirm");
			(pvp.infoText, pvp.confirmRefreshPriceLabel) = (Child<UILabel>(pvp.winPanel, "infoText"), Child<UILabel>(pvp.confirmRefreshPanel, "price"));
			foreach (var (parent, name, call) in new (Component, string, EventDelegate.Callback)[] { (pvp.formPanel, "HideFormation", pvp.HideFormation),
				(pvp.enemyFormationPanel, "HideFormationEnemy", pvp.HideFormationEnemy), (pvp.inputPanel, "PromptName", pvp.PromptName),
				(pvp.winPanel, "HideWindow", () => pvp.SendMessage("HideWindow")), (pvp.notEnoughPanel, "HideNotEnoughTicket", pvp.HideNotEnoughTicket),
				(pvp.confirmRefreshPanel, "RefreshTickets", pvp.RefreshTickets), (pvp.confirmRefreshPanel, "HideConfirmRefresh", pvp.HideConfirmRefresh) })
				Child<UIButton>(parent, name).onClick.Add(new EventDelegate(call));
			// Blockers over the claim (medals short), the rival's re-roll (cooling down) and the formation's save (DoBattle checks the tickets itself).
			(pvp.claimBlocker, pvp.refreshBlocker, pvp.saveBlocker) = (Overlay(pvp.claimButton.transform, "claimBlocker"),
				Overlay(pvp.frontPanel.transform.Find("RefreshEnemy"), "refreshBlocker"), Overlay(pvp.formPanel.transform.Find("HideFormation"), "saveBlocker"));
			foreach (var p in new[] { pvp.lockedPanel, pvp.panel, pvp.sapphireAnim.panel, pvp.formPanel, pvp.enemyFormationPanel, pvp.inputPanel, pvp.winPanel, pvp.conPanel, pvp.notEnoughPanel, pvp.confirmRefreshPanel })
				p.gameObject.SetActive(false);
			// Laid last, over every screen: the box reveal (chests, the tutorial's gift, milestones, medals) and the not-enough-jewels window.
			var box = Root<OpenBoxController>();
			Backdrop(box.panel = Child<UIPanel>(box, "panel"), "background");
			Child<OpenBoxButton>(box.panel, "close");
			box.panel.gameObject.SetActive(false);
			var notEnough = Root<NotEnoughJewelController>();
			Backdrop(notEnough.panel = Child<UIPanel>(notEnough, "panel"), "background");
			Button<NotEnoughJewelButton>(notEnough.panel, NotEnoughJewelButton.ACTION.CLOSE);
			Button<NotEnoughJewelButton>(notEnough.panel, NotEnoughJewelButton.ACTION.GO_TO_STORE);
			notEnough.panel.gameObject.SetActive(false);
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

	/// <summary>An equipment tab a rarity, each item a slot in the tab's root, in the root the menu switches on when it opens (the
	/// items refresh when enabled); behind the tabs a backdrop over the screens below.</summary>
	static MainEquipmentTab[] Tabs(Component parent, out GameObject root)
	{
		var equipmentRoot = root = new GameObject("equipmentRoot");
		root.transform.parent = parent.transform;
		root.SetActive(false);
		Backdrop(root.transform, "background");
		return ZenvonixData.Equipments.Select((items, r) => {
			var tab = Child<MainEquipmentTab>(equipmentRoot.transform, "tab" + (r + 1));
			tab.tabRoot = Child<UIWidget>(tab, "tabRoot").gameObject;
			tab.tabRoot.SetActive(false);
			tab.items = items.Select(e => { var item = Child<MainEquipmentItem>(tab.tabRoot.transform, "item" + e.ID); item.id = e.ID; return item; }).ToArray();
			return tab;
		}).ToArray();
	}

	/// <summary>The six stat rows of an equipment panel, each with its description line, hidden with its row.</summary>
	static Transform[] StatRows(Component parent, out UILabel[] descs)
	{
		var rows = Enumerable.Range(0, 6).Select(i => Child<UIWidget>(parent, "itemStats" + i).transform).ToArray();
		descs = rows.Select((row, i) => Child<UILabel>(row, "equipDescs" + i)).ToArray();
		return rows;
	}

	/// <summary>A unit list's grid: rows of seven cells from the screen's upper left, so every unit and hero lies on the screen.</summary>
	static UIGrid UnitRows(Component parent, string name)
	{
		var grid = Child<UIGrid>(parent, name);
		(grid.maxPerLine, grid.transform.localPosition) = (7, new Vector3(-600, 250, 0));
		return grid;
	}

	static UIWidget Pointer(Component parent, string name)
	{
		var holder = new GameObject(name);
		holder.transform.parent = parent.transform;
		return Child<UIWidget>(holder.transform, "pointer");
	}
}
