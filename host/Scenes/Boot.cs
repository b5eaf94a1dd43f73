// Scenes SplashSetup and MainMenu, and the prefabs _Communicator and _Loading.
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
		};
		Engine.Scenes["MainMenu"] = () => {
			Roots(typeof(PlayerController), typeof(AzureAdMobAds), typeof(AndroidBackButtonController), typeof(MainMenuController),
				typeof(RankInfoController), typeof(ShopJewelController), typeof(ShopChestController), typeof(ShopController),
				typeof(OpenBoxController), typeof(ShopFusionController), typeof(ShopFusionSpecialController),
				typeof(ShopFusionHelpController), typeof(FusionAnimationController), typeof(MainEquipmentMenuController),
				typeof(SelectMapController), typeof(SelectHeroSkirmishController), typeof(BattleTopController),
				typeof(SelectUnitDungeonController), typeof(PVPController), typeof(AchievementController), typeof(CreditsController),
				typeof(MainMenuNotifController), typeof(MainMenuEventPanelController), typeof(MainMenuPopupController),
				typeof(NewUnitNotifController), typeof(NewModeNotifController), typeof(NewMapNotifController),
				typeof(NotEnoughJewelController));
			Root<TutorialModuleGreetings>().moduleID = 1;
			Root<TutorialModuleEquipHero>().moduleID = 2;
			var select = Root<SelectHeroController>();
			select.heroes = ZenvonixConstants.DATA_HERO.Keys.Select(id => {
				var b = Child<SelectHeroButton>(select, "hero" + id);
				b.unitID = id;
				b.gameObject.AddComponent<UI2DSprite>();
				return b;
			}).ToArray();
		};
		Engine.Prefabs["Prefabs/_Communicator"] = () => Root(typeof(Communicator)).gameObject;
		Engine.Prefabs["Prefabs/_Loading"] = () => Root(typeof(LoadingController)).gameObject;
	}
}
