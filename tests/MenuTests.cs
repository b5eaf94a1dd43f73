/*
 * Checks the main menu's features end to end from Boot or BootFinished. It also checks their
 * underlying rules directly on PlayerController, Data, ZenvonixAchievement and the box and fusion
 * logic, with only a ZenvonixData and a PlayerController object created. Menu tests issue scripted
 * clicks and waits, then read controller fields, the printed console output and the saved values.
 * A "does not take the click" reply marks a control that is hidden, closed, off the screen or
 * blocked. Owned sums every inventory count over all equipment ids, taking counts below zero as
 * zero, so a test can see how many items an action added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Achievement = ZenvonixAchievement.Achievement;

/// <summary>The main menu's jobs, each from the main menu as the player reaches it, and their rules.</summary>
public class MenuTests : MenuGameTest
{
	PlayerController Player => PlayerController.Instance;

	int Owned => ZenvonixData.EquipmentDictionary.Keys.Sum(id => Math.Max(0, Player.GetEquipAmount(id)));

	static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	[Fact]
	public void CampaignRewardIsClaimedOnReturn()
	{
		Boot();
		int owned = Owned;
		// The saved reward is 120 emeralds, 200 EXP and items 1 and 2. The menu pays it on
		// arrival: 300 + 120 = 420 emeralds, 200 EXP, two more items, rank 3 shown, and the stored
		// reward cleared.
		Data.SaveCampaignReward(new CampaignReward(120, 200, new[] { 1, 2 }));
		LoadingController.LoadLevel("MainMenu");
		Assert.True(Engine.RunUntil(() => !LoadingController.IsLoading, 20));
		// The rank window opened and closed before the level-up still shows the level-up, which closes.
		Run("click MainMenuButton action=RANK_INFO", "wait 0.7", "click MainMenuButton action=CLOSE_RANK_INFO", "wait 15");

		Assert.Equal((420, 200), (Player.Emerald, Player.EXP));
		Assert.Equal(owned + 2, Owned);
		Assert.Null(Data.LoadCampaignReward());
		Assert.Equal("3", Find<RankInfoController>().infoLevel.text);
		Run("click MainMenuButton action=CLOSE_RANK_INFO", "wait 2");
		Assert.False(Find<RankInfoController>().infoRoot.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RankInfoShowsTheRankAndGrantsItsBonus()
	{
		BootFinished();
		// 300 EXP puts the player at rank 4, Sergeant, with +30 HP and +3 damage.
		Player.AddExp(300);

		Run("click MainMenuButton action=RANK_INFO", "wait 4");

		var rank = Find<RankInfoController>();
		Assert.Equal(("4", "Sergeant", "+30", "+3"), (rank.infoLevel.text, rank.infoTitle.text, rank.infoHP.text, rank.infoDMG.text));
		// Opening the window pays the rank-up in sapphires, 3 * 4 = 12 on the starting 30. The
		// level-up is recorded, so reopening leaves 42.
		Assert.Equal(30 + 3 * 4, Player.Sapphire);
		Assert.True(Data.LoadLevelup());
		Run("click MainMenuButton action=CLOSE_RANK_INFO", "wait 2", "click MainMenuButton action=RANK_INFO", "wait 4");
		Assert.Equal(42, Player.Sapphire);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RanksFollowTheExperienceThresholds()
	{
		new GameObject("data").AddComponent<ZenvonixData>();
		var player = new GameObject("player").AddComponent<PlayerController>();
		// 49 EXP is still rank 1, 50 is rank 2 and 299 is rank 3; rank 15 holds from 10000 upward.
		foreach (var (exp, rank, name) in new[] { (0, 1, "Soldier"), (49, 1, "Soldier"), (50, 2, "Private"), (299, 3, "Corporal"), (10000, 15, "Legend"), (99999, 15, "Legend") })
		{
			player.EXP = exp;
			Assert.Equal((rank, name), (player.GetRank(), player.GetRankName()));
		}
		player.EXP = 300;
		// Two HP boost levels add to rank 4's 30 HP: 30 + 2 * 20 = 70. This matches the 20 per
		// level that the boost test shows.
		Data.SaveUpgradeBonus(UpgradeBonus.STATS.HP, 2);
		Assert.Equal("HP:70|DMG:3|EVA:1|ACC:3", player.GetRankBonus().ToString());
	}

	[Fact]
	public void StatBoostsCostEmeraldsUntilTheyRunShort()
	{
		BootFinished();
		Assert.Contains("does not take the click", Printed("click UpgradeBonusButton stat=HP")); // in the rank window, closed

		// The first HP boost takes 50 emeralds (300 to 250) and gives 20 HP at rank 1.
		Run("click MainMenuButton action=RANK_INFO", "wait 4", "click UpgradeBonusButton stat=HP", "wait 1", "click UpgradeBonusConfirmButton action=CONFIRM", "wait 3");
		Assert.Equal(("HP BOOST Lv. 1", 250, 1), (Find<UpgradeBonusController>().title.text, Player.Emerald, Data.GetUpgradeBonusLevel(UpgradeBonus.STATS.HP)));
		Assert.Equal(20, Player.GetRankBonus().HP);

		Run("click UpgradeBonusButton stat=HP", "wait 1", "click UpgradeBonusConfirmButton action=CONFIRM", "wait 3",
			"click UpgradeBonusButton stat=HP", "wait 1", "click UpgradeBonusConfirmButton action=CONFIRM", "wait 3");
		// The second boost costs 100 and leaves 150, too little for the third. The level stays 2,
		// the not-enough panel opens, and the description previews the next step from 40 to 60.
		Assert.Equal((150, 2), (Player.Emerald, Data.GetUpgradeBonusLevel(UpgradeBonus.STATS.HP)));
		Assert.Equal("HP Bonus: 40 -> 60", Find<UpgradeBonusController>().desc.text);
		Assert.True(Find<NotEnoughJewelController>().panel.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AFourthStatBoostCostsSapphires()
	{
		new GameObject("data").AddComponent<ZenvonixData>();
		new GameObject("player").AddComponent<PlayerController>().AddSapphire(60);
		var upgrade = new GameObject("upgrade").AddComponent<UpgradeBonusController>();
		// One frame runs before the calls so that the new components have started.
		Engine.Frame();
		Data.SaveUpgradeBonus(UpgradeBonus.STATS.ACC, 3);
		// Going from level 3 to level 4 is paid in sapphires: 60 - 50 leaves 10.
		Assert.True(upgrade.Upgrade(UpgradeBonus.STATS.ACC));
		Assert.Equal((10, 4), (PlayerController.Instance.Sapphire, Data.GetUpgradeBonusLevel(UpgradeBonus.STATS.ACC)));
	}

	[Fact]
	public void UnlockNoticesAndThePromoShowOnReturn()
	{
		// The promo shows once a process (a static flag); this test stands for a fresh launch.
		typeof(MainMenuEventPanelController).GetField("hasShown", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Boot();
		// Stage 1 and stage 2 victories and 300 EXP before the load make the menu show, in order:
		// the new-map notice for stage 3, the unit notice for unit 5, the PVP unlock and the
		// promo. Each is recorded in the save once seen.
		Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE1);
		Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE2);
		Data.FinishTutorial();
		Player.AddExp(300);
		LoadingController.LoadLevel("MainMenu");

		Run("wait 10");
		Assert.Contains(ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE3], Find<NewMapNotifController>().label.text);
		Run("tap", "wait 2");
		Assert.Equal("BrAwLEr", Find<NewUnitNotifController>().label.text);
		Run("click NewUnitNotifButton", "wait 2");
		Assert.False(Data.IsUnitUnlockedShouldBeShown(5));
		Run("tap", "wait 2");
		Assert.True(Data.LoadPVPUnlock());
		Assert.Contains("panel MainMenuEventPanelController.panel", Show());
		Run("click MainMenuEventButton", "wait 2");
		Assert.True(Data.LoadPromo3());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BrowsingShowsTheCountersTurnsTheSceneryAndShowsTheBanner()
	{
		BootFinished();
		// The fresh profile's 300 emeralds and 30 sapphires are shown, and the achievement badge
		// is up for the claimable tutorial achievement.
		Assert.Equal(("300", "30"), (Find<MainMenuEmeraldController>().emeraldAmount.text, Find<MainMenuSapphireController>().sapphireAmount.text));
		Assert.True(Find<AchievementNotification>().notif.activeSelf);

		Input.SetMouse(true, new Vector3(10, 10, 0));
		Engine.Frame();
		// A drag across a quarter of the screen width, frame by frame, leaves the rotator's t at
		// 10.
		Input.SetMouse(true, new Vector3(10 + Screen.width / 4f, 10, 0));
		Engine.Frame();
		Input.SetMouse(false, Input.mousePosition);
		Run("wait 1");
		Assert.Equal(10f, Find<MainMenuRotator>().t, 3);

		Run("click MainMenuButton action=SHOW_SELECT_HERO", "wait 1");
		// The banner hides while hero select is open and returns when it closes.
		Assert.False(Find<AzureAdMobAds>().BannerShown);
		Run("click MainMenuButton action=HIDE_SELECT_HERO", "wait 1");
		Assert.True(Find<AzureAdMobAds>().BannerShown);
		Player.AddEmerald(1234567);
		// Balances above 999,999 are displayed as 999,999.
		Assert.Equal("999,999", Find<MainMenuEmeraldController>().emeraldAmount.text);
	}

	[Fact]
	public void SapphirePacksArePaidOnlyByTheStore()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_SHOP_JEWEL", "wait 2");
		Assert.Contains("does not take the click", Printed("click ShopJewelButton action=SAPPHIRE3")); // on the sapphire page, off the screen
		Run("click ShopJewelNavigationButton action=GO_TO_SAPPHIRE", "wait 1", "click ShopJewelButton action=SAPPHIRE3", "wait 1");
		// The click alone pays nothing, so the balance stays at 30 until the store completes the
		// purchase.
		Assert.Equal(30, Player.Sapphire);
		Assert.True(Data.ShouldLoadAds());

		AzureIAP.CompletePurchase(ZenvonixConstants.IAPJewelID[ShopJewelButton.ACTION.SAPPHIRE3]);
		// Completing the third pack adds 330 sapphires (30 to 360) and turns ads off.
		Assert.Equal(360, Player.Sapphire);
		Assert.False(Data.ShouldLoadAds());
		// The fourth pack, doubled by the promo until bought.
		Assert.Contains("SAPPHIRE4.valueLabel: 1380", Output.ToString());
		AzureIAP.CompletePurchase(ZenvonixConstants.IAPJewelID[ShopJewelButton.ACTION.SAPPHIRE4]);
		// The fourth pack's completion adds twice its 690.
		Assert.Equal(360 + 2 * 690, Player.Sapphire);
		// Closed, the shop opens again.
		Run("click MainMenuButton action=HIDE_SHOP_JEWEL", "wait 2", "click MainMenuButton action=SHOW_SHOP_JEWEL", "wait 2");
		// The shop panel is fully visible again after being closed and reopened.
		Assert.Equal(1f, Find<ShopJewelController>().panel.alpha);
	}

	[Fact]
	public void SapphiresConvertToEmeraldsUntilTheyRunShort()
	{
		BootFinished();
		// The sound log is cleared first, so the failure sound found later comes from this test.
		AzureSoundManager2D.LastSFX.Clear();
		Run("click MainMenuButton action=SHOW_SHOP_JEWEL", "wait 2", "click ShopJewelNavigationButton action=GO_TO_SAPPHIRE", "wait 1");
		Assert.Contains("does not take the click", Printed("click ShopJewelButton action=SAPPHIRE_TO_EMERALD2")); // the emerald page, scrolled away
		Run("click ShopJewelNavigationButton action=GO_TO_EMERALD", "wait 1", "click ShopJewelButton action=SAPPHIRE_TO_EMERALD2", "wait 1");
		// The trade takes 20 of the 30 sapphires for 105 emeralds (300 to 405). The 10 left are
		// too few for a second trade, which saves nothing new, plays the failure sound and turns
		// the sapphire counter red.
		Assert.Equal((405, 10), (Player.Emerald, Player.Sapphire));

		Run("click ShopJewelButton action=SAPPHIRE_TO_EMERALD2", "wait 0.1");
		Assert.Equal((405, 10), (Data.LoadEmerald(), Data.LoadSapphire()));
		Assert.Contains("SFX_NextFail", AzureSoundManager2D.LastSFX);
		Assert.Equal(Color.red, Find<MainMenuSapphireController>().sapphireAmount.color);
	}

	[Fact]
	public void ChestsAreBoughtAndRevealedOrRefusedWhenShort()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_SHOP", "wait 2", "click MainMenuButton action=SHOW_SHOP_CHEST", "wait 2",
			"click ShopChestButton action=CHEST_UNCOMMON", "wait 1", "click ShopChestCancelButton", "wait 3");
		Assert.Equal(300, Player.Emerald); // cancelled during its countdown
		// Left to finish its countdown, the chest costs 50 emeralds, and exactly one item of
		// Equipments[1] is then owned; the reveal shows that item's sprite.
		Run("click ShopChestButton action=CHEST_UNCOMMON", "wait 7");

		Assert.Equal(250, Player.Emerald);
		var item = ZenvonixData.Equipments[1].Single(e => Player.GetEquipAmount(e.ID) == 1);
		Assert.Equal(item.Name + ".psd", Find<OpenBoxController>().itemSprite.spriteName);
		Run("click OpenBoxButton", "wait 2");
		Assert.False(Find<OpenBoxController>().panel.gameObject.activeSelf);
		Assert.Contains("panel ShopChestController.panel", Show());

		// The character chest is refused with 30 sapphires, which stay untouched.
		Run("click ShopChestButton action=CHEST_CHARACTER", "wait 3");
		Assert.Equal(30, Player.Sapphire);
		Assert.True(Find<NotEnoughJewelController>().panel.gameObject.activeSelf);
		Run("click NotEnoughJewelButton action=CLOSE", "wait 1", "click MainMenuButton action=HIDE_SHOP_CHEST", "wait 2", "click MainMenuButton action=SHOW_SELECT_HERO", "wait 1");
		// With hero select opened from the shop, the menu background panel is hidden.
		Assert.Equal((false, true), (Find<MainMenuController>().backgroundPanel.gameObject.activeSelf, Find<SelectHeroController>().panel.gameObject.activeSelf));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BoxesAndBalancesFollowTheirRules()
	{
		new GameObject("data").AddComponent<ZenvonixData>();
		var player = new GameObject("player").AddComponent<PlayerController>();
		player.AddEmerald(10);
		// A spend above the balance is refused and changes nothing; spending the exact balance
		// succeeds and is saved.
		Assert.False(player.ReduceEmerald(11));
		Assert.True(player.ReduceEmerald(10));
		Assert.Equal(0, Data.LoadEmerald());

		// The test expects box rarity r to yield an item of rarity r + 1 for r from 0 to 5, and a
		// mystery box to yield rarity 3, 4 or 5.
		for (int rarity = 0; rarity < 6; rarity++)
			Assert.Equal(rarity + 1, ZenvonixData.EquipmentDictionary[player.OpenEquipmentBox(rarity)].Rarity);
		Assert.Contains(ZenvonixData.EquipmentDictionary[player.OpenMysteryBox()].Rarity, new[] { 3, 4, 5 });

		var locked = Data.GetLockedHero();
		// A hero box unlocks one of the locked heroes; once none are left, it returns -1.
		int hero = player.OpenHeroBox();
		Assert.Contains(hero, locked);
		Assert.True(Data.IsHeroUnlocked(hero));
		foreach (int id in Data.GetLockedHero()) Data.UnlockHero(id);
		Assert.Equal(-1, player.OpenHeroBox());
	}

	[Theory]
	[InlineData("SHOW_FUSION", 295, 30)]
	[InlineData("SHOW_FUSION_SAFE", 300, 28)]
	public void TwoIdenticalItemsAreFused(string menu, int emeralds, int sapphires)
	{
		BootFinished();
		ObscuredPrefs.DeleteKey(ZenvonixConstants.DATA_NEW_FUSION); // a save from before fusion: the fusion menu's button wears the new-fusion badge
		Run("click MainMenuButton action=SHOW_SHOP", "wait 2");
		// The badge object is captured before the menus open, so it can be checked after fusion
		// has been opened and closed.
		var badge = Find<NewFusionNotifController>().gameObject;
		Run("click MainMenuButton action=SHOW_FUSION_MENU", "wait 2",
			"click MainMenuButton action=" + menu, "wait 2", "click MainMenuButton action=HIDE_FUSION", "wait 3");
		Assert.False(badge.activeSelf); // fusion opened, it hides
		// Two copies of item 1 make a fusible pair.
		Player.AddToInventory(1);
		Player.AddToInventory(1);
		Run("click MainMenuButton action=SHOW_FUSION_MENU", "wait 2", "click MainMenuButton action=" + menu, "wait 2");
		Assert.Contains("panel ShopFusionHelpController.panel", Printed("click MainMenuButton action=SHOW_FUSION_HELP", "wait 1", "show", "tap", "wait 1")); // a tap closes it
		var fusion = Find<ShopFusionController>();
		Assert.Equal((HolyEmpireHelper.Capitalize(ZenvonixData.EquipmentDictionary[1].Name), "FUSE"), (fusion.equipName.text, fusion.equipButtonLabel.text)); // opened again, it reads the count
		// CONFIRM_FUSE is not taken until TRY_FUSE has shown the 90% rate.
		Assert.Contains("does not take the click", Printed("click ShopFusionFuseButton action=CONFIRM_FUSE"));
		Run("click ShopFusionFuseButton action=TRY_FUSE", "wait 1");
		Assert.Equal(("Success Rate: 90%", "FUSE"), (fusion.successRate.text, fusion.equipButtonLabel.text));
		Run("click ShopFusionFuseButton action=CONFIRM_FUSE", "wait 8");

		Assert.Equal((emeralds, sapphires), (Player.Emerald, Player.Sapphire));
		bool success = Find<FusionAnimationController>().fusionResult.text == "FUSION SUCCESS";
		// On success both copies go and one item of Equipments[1] arrives. On failure a plain
		// fusion loses one copy, leaving 1, while a safe one keeps both.
		Assert.Equal(success ? 0 : menu == "SHOW_FUSION" ? 1 : 2, Player.GetEquipAmount(1));
		Assert.Equal(success ? 1 : 0, ZenvonixData.Equipments[1].Sum(e => Math.Max(0, Player.GetEquipAmount(e.ID))));
		Run("click ShopFusionFuseButton action=CLOSE_FUSION", "wait 2");
		Assert.Contains("panel ShopFusionController.panel", Show());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FusionSucceedsAtTheRarityRateAndFailureCostsACopyUnlessSafe()
	{
		new GameObject("data").AddComponent<ZenvonixData>();
		var player = new GameObject("player").AddComponent<PlayerController>();
		// Forty copies of item 31 cover the 16 fusions, each of which uses at most two.
		for (int i = 0; i < 40; i++) player.AddToInventory(31);
		var outcomes = new HashSet<(bool, bool)>();
		for (int i = 0; i < 16; i++)
		{
			// Safe and plain fusions alternate, and the count at the end expects all four
			// safe/outcome pairs to occur.
			bool safe = i % 2 == 0;
			int before = player.GetEquipAmount(31), failures = ZenvonixAchievement.GetProgress(Achievement.FaithfulExpertise);
			FusionResult result = player.Fuse(31, safe);
			outcomes.Add((safe, result.IsSuccess));
			if (result.IsSuccess)
			{
				// A success takes two copies and yields a rarity-5 item.
				Assert.Equal(before - 2, player.GetEquipAmount(31));
				Assert.Equal(5, ZenvonixData.EquipmentDictionary[result.NewItemID].Rarity);
			}
			else
			{
				// A failure returns item 31, costs one copy unless safe, and adds one to
				// FaithfulExpertise up to 10.
				Assert.Equal((before - (safe ? 0 : 1), 31), (player.GetEquipAmount(31), result.NewItemID));
				Assert.Equal(Math.Min(10, failures + 1), ZenvonixAchievement.GetProgress(Achievement.FaithfulExpertise));
			}
		}
		Assert.Equal(4, outcomes.Count);

		player.AddToInventory(51);
		player.AddToInventory(51);
		// Fuse returns null for a pair of item 51 and for a single copy of item 1.
		Assert.Null(player.Fuse(51, false));
		player.AddToInventory(1);
		Assert.Null(player.Fuse(1, false));
	}

	[Fact]
	public void SpecialFusionTurnsTheRecipeIntoItsItem()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_SHOP", "wait 2", "click MainMenuButton action=SHOW_FUSION_MENU", "wait 2",
			"click MainMenuButton action=SHOW_FUSION_SPECIAL", "wait 2");
		Assert.Contains("does not take the click", Printed("click ShopFusionSpecialConfirmButton action=SHOW_CONFIRM"));

		// Adds one copy of each of recipe 58's requirements. Item 59 is clicked before 58, so 58
		// is the selected recipe.
		foreach (int id in ZenvonixData.FusionDictionary[58].requirements) Player.AddToInventory(id);
		Run("click ShopFusionSpecialButton id=59", "click ShopFusionSpecialButton id=58", "wait 1");
		// With every material owned, the create button shows in full.
		Assert.Equal(1f, Find<ShopFusionSpecialController>().createButton.alpha);
		Run("click ShopFusionSpecialConfirmButton action=SHOW_CONFIRM", "wait 1");
		// With 30 sapphires the confirm opens the not-enough panel. With 100 more, the creation
		// takes 100, leaves 30 and uses up items 41, 31 and 21.
		Assert.True(Find<NotEnoughJewelController>().panel.gameObject.activeSelf);

		Player.AddSapphire(100);
		Run("click NotEnoughJewelButton action=CLOSE", "wait 1", "click ShopFusionSpecialConfirmButton action=SHOW_CONFIRM", "wait 1",
			"click ShopFusionSpecialConfirmButton action=CONFIRM", "wait 8");
		Assert.Equal((1, 0, 0, 0), (Player.GetEquipAmount(58), Player.GetEquipAmount(41), Player.GetEquipAmount(31), Player.GetEquipAmount(21)));
		Assert.Equal(30, Player.Sapphire);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeroRosterShowsStatsSkillsAndProfile()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_SELECT_HERO", "wait 2");
		Assert.Contains("does not take the click", Printed("click SelectHeroButton unitID=10"));
		// Page 2 holds the second half of the heroes; page 1's are hidden.
		Assert.Contains("does not take the click", Printed("click SelectHeroPageButton page=2", "wait 1", "click SelectHeroButton unitID=12"));

		// Hero 12 is reached again on page 1, and its skills page is opened.
		Run("click SelectHeroPageButton page=1", "wait 1", "click SelectHeroButton unitID=12", "wait 1", "click SelectHeroDetailButton action=SHOW", "wait 1",
			"click SelectHeroDetailButton action=SHOW_SKILLS", "wait 1");
		var detail = Find<SelectHeroDetailController>();
		var unit = ZenvonixData.UnitDictionary[12];
		Assert.Equal(HolyEmpireHelper.Capitalize(unit.Name), Find<SelectHeroController>().heroName.text);
		// Accuracy shows the unit's first accuracy value plus 3, after the label's color markup.
		Assert.Equal("[00FB10]" + (unit.Acc[0] + 3), detail.accValue.text);
		Assert.Equal(ZenvonixConstants.HERO_PROFILE[12], detail.profileLabel.text);
		var skill = ZenvonixData.SkillDictionary[unit.Skill1];
		Assert.Equal(ZenvonixData.DecryptSkillDescription(skill, 0), detail.skillDescription1.text);
		// The description is the decrypted text, with no #1 placeholder left in it.
		Assert.DoesNotContain("#1", detail.skillDescription1.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeroesAreUnequippedAndEquippedFromTheInventory()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_SELECT_HERO", "wait 2", "click SelectHeroButton unitID=12", "wait 1",
			"click SelectHeroDetailButton action=SHOW", "wait 1", "click SelectHeroDetailButton action=EQUIP_UNEQUIP", "wait 1");
		// Unequipping hero 12 returns item 4 to the inventory and shows NOTHING.
		Assert.Equal((0, 1), (Data.LoadHeroEquipment(12), Player.GetEquipAmount(4)));
		Assert.Equal("NOTHING", Find<SelectHeroDetailController>().equipmentName.text);

		Run("click SelectHeroDetailButton action=EQUIP_UNEQUIP", "wait 1", "click MainEquipmentTab name=tab3", "click MainEquipmentItem id=23", "wait 1");
		Assert.Equal("HErO AmULET", Find<MainEquipmentMenuController>().equipName.text);
		Run("click SelectHeroDetailButton action=EQUIP", "wait 1");
		// Equipping item 23 from tab 3 moves it from the inventory, leaving 0, to hero 12, and the
		// button turns to UNEQUIP.
		Assert.Equal((23, 0, 1), (Data.LoadHeroEquipment(12), Player.GetEquipAmount(23), Player.GetEquipAmount(4)));
		Assert.Equal("UNEQUIP", Find<SelectHeroDetailController>().equipButtonLabel.text);
		Assert.Contains("item4.amount: 1", Output.ToString());
		Run("click SelectHeroDetailButton action=HIDE", "wait 1", "click SelectHeroButton unitID=9", "wait 1", "click SelectHeroDetailButton action=SHOW", "wait 1",
			"click SelectHeroDetailButton action=EQUIP_UNEQUIP", "wait 1", "click MainEquipmentTab name=tab3", "click MainEquipmentItem id=23", "wait 1");
		Assert.Contains("does not take the click", Printed("click SelectHeroDetailButton action=EQUIP")); // worn by hero 12: UNAVAILABLE
		Run("click MainEquipmentTab name=tab1", "click MainEquipmentItem id=4", "wait 1");
		Assert.DoesNotContain("MAX HP +40", Show());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CompletedAchievementsAreClaimedOnce()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_ACHIEVEMENT", "wait 2", "click AchievementClaimButton", "wait 1");

		// Claiming the tutorial achievement pays 100 emeralds (300 to 400) and clears both the
		// badge and every claim button.
		Assert.Equal(400, Player.Emerald);
		Assert.True(ZenvonixAchievement.IsClaimed(Achievement.TutorialMaster));
		Assert.False(Find<AchievementNotification>().notif.activeSelf);
		Assert.DoesNotContain(Find<AchievementController>().scroll.GetComponentsInChildren<AchievementItem>(), i => i.claimButton.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AchievementsCountUpToTheirGoalAndPayOnce()
	{
		int changes = 0;
		Action changed = () => changes++;
		ZenvonixAchievement.Changed += changed;
		try
		{
			ZenvonixAchievement.Report(Achievement.FaithfulExpertise);
			ZenvonixAchievement.Report(Achievement.FaithfulExpertise);
			Assert.Equal(2, ZenvonixAchievement.GetProgress(Achievement.FaithfulExpertise));
			Assert.Equal(0, ZenvonixAchievement.Claim(Achievement.FaithfulExpertise).Value);

			// Progress adds the reported amounts and stops at the goal: 7 + 3 + 14 is held at 10.
			ZenvonixAchievement.Report(Achievement.Mastery1, 7);
			ZenvonixAchievement.Report(Achievement.Mastery1, 3);
			ZenvonixAchievement.Report(Achievement.Mastery1, 14);
			Assert.Equal(10, ZenvonixAchievement.GetProgress(Achievement.Mastery1));
			// A completed achievement pays its 500 once; a second claim pays 0.
			Assert.Equal(new KeyValuePair<bool, int>(true, 500), ZenvonixAchievement.Claim(Achievement.Mastery1));
			Assert.Equal(0, ZenvonixAchievement.Claim(Achievement.Mastery1).Value);

			ZenvonixAchievement.Report(Achievement.GodExpertise);
			Assert.Equal(new KeyValuePair<bool, int>(false, 20), ZenvonixAchievement.Claim(Achievement.GodExpertise));
			Assert.Equal(7, changes);

			// Deleting achievements clears both claims and progress, while the icon table is
			// unaffected.
			ZenvonixAchievement.DeleteAchievements();
			Assert.False(ZenvonixAchievement.IsClaimed(Achievement.Mastery1));
			Assert.Equal(0, ZenvonixAchievement.GetProgress(Achievement.FaithfulExpertise));
			Assert.Equal("GUI_Achievement_Mastery1", ZenvonixAchievement.AchievementIcon[Achievement.Mastery1]);
		}
		finally { ZenvonixAchievement.Changed -= changed; }
	}

	[Fact]
	public void CreditsCompleteTheAppreciatorAchievement()
	{
		BootFinished();
		Run("click MainMenuButton action=SHOW_CREDITS", "wait 2");
		// Opening the credits completes Appreciator.
		Assert.True(ZenvonixAchievement.IsCompleted(Achievement.Appreciator));
		Assert.Contains("panel CreditsController.panel", Show());
		Run("click MainMenuButton action=HIDE_CREDITS", "wait 2");
		Assert.False(Find<CreditsController>().panel.gameObject.activeSelf);
	}

	[Fact]
	public void FacebookLikeOpensThePageOnce()
	{
		BootFinished();
		Run("click MainMenuButton action=FB_LIKE_REDIRECT", "wait 1");
		Assert.StartsWith("https://www.facebook.com/", Application.lastOpenedURL);
		// The first like opens a page and clears ShouldLike. After OpenURL(null) resets the last
		// URL, a second like opens nothing.
		Assert.False(Data.ShouldLike());

		Application.OpenURL(null);
		Run("click MainMenuButton action=FB_LIKE_REDIRECT", "wait 1");
		Assert.Null(Application.lastOpenedURL);
	}

	[Fact]
	public void BackKeyAsksBeforeQuitting()
	{
		BootFinished();
		Run("back");
		Assert.Equal("Are you sure want to quit the game?", AndroidDialog.Pending.Message);
		// The dialog is modal: the screen under it takes no click.
		Assert.Contains("does not take the click", Printed("click MainMenuButton action=SHOW_SHOP"));
		Run("answer NO");
		// NO leaves the game running; the next back and YES request the quit.
		Assert.False(Engine.QuitRequested);
		Run("back", "answer YES");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void DeveloperCheatsGrantGemsExperienceBoxesAndVictories()
	{
		BootFinished();
		Run("click MainMenuButton action=DEBUG_GETGP", "wait 1");
		// The cheat adds 1000 each to the 300 emeralds, 30 sapphires and 0 EXP. It also gives at
		// least one item of Equipments 1 to 5 and a stage-12 victory; the jewel cheat then adds
		// 1000 emeralds more.
		Assert.Equal((1300, 1030, 1000), (Player.Emerald, Player.Sapphire, Player.EXP));
		for (int r = 1; r <= 5; r++) Assert.Contains(ZenvonixData.Equipments[r], e => Player.GetEquipAmount(e.ID) > 0);
		Assert.Equal(1, Data.GetVictoryCount(ZenvonixConstants.STAGES.STAGE12));
		Run("click MainMenuButton action=DEBUG_GETJEWEL", "wait 1");
		Assert.Equal(2300, Player.Emerald);
	}

	[Fact]
	public void VictoryAsksToRateAndShares()
	{
		StartWorld();
		// As the world hands a won campaign to its victory screen.
		Data.SaveCampaignReward(ZenvonixConstants.CAMPAIGN_REWARD_WIN[ZenvonixConstants.STAGES.STAGE4]);
		Find<WorldVictoryController>().Show(ZenvonixConstants.STAGES.STAGE4);
		// Showing the victory raises the rate-us dialog, and answering RATED turns the rate prompt
		// off.
		Assert.True(Engine.RunUntil(() => AndroidDialog.Pending is AndroidRateUsPopUp, 30));
		Run("answer RATED");
		Assert.False(Data.ShouldRate());

		Run("click FBShareButton");
		// The share posts the store link, with the stage-4 map name in its description.
		Assert.Equal(ZenvonixConstants.STORE_LINK, Facebook.FB.LastShare);
		Assert.Same(Find<FBShareButton>(), Find<WorldVictoryController>().fbButton.GetComponent<FBShareButton>());
		Assert.Contains(ZenvonixConstants.MAP_NAMES[ZenvonixConstants.STAGES.STAGE4], Find<FBShareButton>().description);
	}

	[Fact]
	public void CheatCrownAddsFiftyCrownsUpToTheCap()
	{
		StartWorld();
		var ruler = WorldController.Instance.GetCurrentRuler();
		ruler.Crown = 0;
		Run("wait 1", "click CheatCrown", "wait 1");
		// From 0 the cheat adds 50, and a second click stops at MAX_CROWN.
		Assert.Equal(50, ruler.Crown);
		Assert.Equal("50", Find<TopBarController>().crownLabel.text);
		Run("click CheatCrown", "wait 1");
		Assert.Equal(ZenvonixConstants.MAX_CROWN, ruler.Crown);
	}

	[Fact]
	public void ASkirmishMapStartsWithTheChosenHeroesThenContinuesAndIsGivenUp()
	{
		Boot();
		Data.FinishTutorial();
		// Winning the tutorial stage opens STAGE1, while STAGE2 stays locked behind it.
		Data.IncreaseVictory(ZenvonixConstants.STAGES.TUTORIAL);
		LoadingController.LoadLevel("MainMenu");
		Run("wait 10", "tap", "wait 3", "click MainMenuEventButton", "wait 2", "click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2",
			"click MainMenuButton action=SHOW_MAPS", "wait 2");
		Assert.Contains("STAGE1.beginLabel: BEGIN", Output.ToString());
		Assert.Contains("lockGroup.unlockDesc: Win Isle of The Heretic", Output.ToString());
		Assert.All(new[] { "STAGE2.rewardExp: 40", "STAGE2.rewardJewel: 50" }, s => Assert.Contains(s, Output.ToString()));
		Run("click SelectMapItemButton action=NEW_GAME map=STAGE1", "wait 2", "click SelectHeroItemButton unitID=12");
		Assert.Contains("does not take the click", Printed("click SelectMapItemButton action=BEGIN_SKIRMISH")); // two heroes are needed
		Run("click SelectHeroItemButton unitID=9", "wait 1");
		// Slot 1's hero taken out: two are needed again.
		Assert.Contains("does not take the click", Printed("click SelectHeroSkirmishUnassignButton index=SELECTED_1", "click SelectMapItemButton action=BEGIN_SKIRMISH"));
		Run("click SelectHeroItemButton unitID=12", "wait 1", "click SelectMapItemButton action=BEGIN_SKIRMISH", "wait 10");
		Assert.Equal("WorldMap1", Engine.SceneName);
		// Slot 1, freed earlier, takes the re-picked hero 12, so ruler 0 has 12 first and 9
		// second.
		Assert.Equal((1, 12, 9), (Data.GetLastStage(), WorldController.Instance.GetRuler(0).Hero1ID, WorldController.Instance.GetRuler(0).Hero2ID));
		// Saved and left through the world's options.
		Run("wait 10", "tap", "wait 8", "click OptionButton action=Option", "click OptionButton action=MainMenu", "answer YES");
		Run("wait 8", "click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2",
			"click MainMenuButton action=SHOW_MAPS", "wait 2", "click SelectMapItemButton action=CONTINUE map=STAGE1", "wait 10");
		Assert.Equal("WorldMap1", Engine.SceneName);
		Assert.True(WorldController.Instance.IsLoaded);
		Run("click OptionButton action=Option", "click OptionButton action=MainMenu", "answer YES");
		Run("wait 8", "click MainMenuButton action=SHOW_BATTLE_TOP", "wait 2",
			"click MainMenuButton action=SHOW_MAPS", "wait 2", "click SelectMapItemButton action=SHOW_GIVE_UP map=STAGE1", "wait 1",
			"click SelectMapItemButton action=GIVE_UP", "wait 1");
		// Giving up deletes the campaign and resets STAGE1 to BEGIN. Hard difficulty shows the
		// next lock text, and reopening the maps returns to normal difficulty.
		Assert.False(Data.HasCampaign());
		Assert.Equal("BEGIN", Find<SelectMapController>().mapSets[1].maps[0].beginLabel.text);
		Assert.Contains("lockGroup.unlockDesc: Win Valley of The Apostles ", Printed("click SelectMapItemButton action=SWAP_DIFFICULTY_HARD", "wait 2"));
		Assert.Equal("HArD", Find<SelectMapController>().difficultyLabel.text);
		Run("click MainMenuButton action=HIDE_MAPS", "wait 2", "click MainMenuButton action=SHOW_MAPS", "wait 2");
		Assert.Equal("NOrmAL", Find<SelectMapController>().difficultyLabel.text);
		Assert.Empty(Engine.Errors);
	}
}
