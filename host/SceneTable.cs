// The engine's part of the scenes and prefabs, which are not written: the root components each scene holds and the
// objects each prefab holds. The engine stand-in fills their serialized fields with the scene's own objects or blanks.
using System;
using UnityEngine;

public static class SceneTable
{
	static readonly Type[] Splash = {
		typeof(ZenvonixData), typeof(PlayerController), typeof(AzureGoogleAnalytics), typeof(SplashMenuController),
	};

	static readonly Type[] MainMenu = {
		typeof(PlayerController), typeof(AzureAdMobAds), typeof(AndroidBackButtonController), typeof(MainMenuController),
		typeof(RankInfoController), typeof(ShopJewelController), typeof(ShopChestController), typeof(ShopController),
		typeof(OpenBoxController), typeof(ShopFusionController), typeof(ShopFusionSpecialController),
		typeof(ShopFusionHelpController), typeof(FusionAnimationController), typeof(SelectHeroController),
		typeof(MainEquipmentMenuController), typeof(SelectMapController), typeof(SelectHeroSkirmishController),
		typeof(BattleTopController), typeof(SelectUnitDungeonController), typeof(PVPController),
		typeof(AchievementController), typeof(CreditsController), typeof(MainMenuNotifController),
		typeof(MainMenuEventPanelController), typeof(MainMenuPopupController), typeof(NewUnitNotifController),
		typeof(NewModeNotifController), typeof(NewMapNotifController),
	};

	public static void Register()
	{
		Engine.Scenes["SplashSetup"] = () => Roots(Splash);
		Engine.Scenes["MainMenu"] = () => Roots(MainMenu);
		Engine.Prefabs["Prefabs/_Communicator"] = () => Root(typeof(Communicator));
		Engine.Prefabs["Prefabs/_Loading"] = () => Root(typeof(LoadingController));
	}

	static void Roots(Type[] types)
	{
		foreach (var type in types) Root(type);
	}

	static GameObject Root(Type type)
	{
		var go = new GameObject(type.Name);
		go.AddComponent(type);
		return go;
	}
}
