/*
 * Drives the game through a scripted host to check its first launch and the save. Boot waits out
 * the splash, taps past it and waits for the main menu; the tests then read the result through
 * Data, ObscuredPrefs and PlayerController. BootFinished builds on Boot: it marks the tutorial
 * done, reloads the main menu and closes the event panel, so tests start from a settled menu.
 * Tests that seed the save write it before Boot so that the launch reads it.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>Starts the game as the host does and taps through the splash to the main menu.</summary>
public abstract class MenuGameTest : GameTest
{
	protected void Boot()
	{
		Console.Start();
		Run("wait 15", "tap", "wait 10");
	}

	/// <summary>
	/// Returns what the console prints for the show command; the tests search that text for open
	/// panels by name.
	/// </summary>
	protected string Show() => Printed("show");

	/// <summary>A fresh profile back from the finished tutorial map: the main menu with its notices done.</summary>
	protected void BootFinished()
	{
		Boot();
		// The tutorial is marked finished before the reload so the menu comes up in its
		// post-tutorial state. The click then closes the event panel that the reloaded menu opens
		// with.
		Data.FinishTutorial();
		LoadingController.LoadLevel("MainMenu");
		Run("wait 10", "click MainMenuEventButton", "wait 2");
	}
}

/// <summary>The boot to the main menu, starting over, the main-menu tutorial and the save.</summary>
public class BootTests : MenuGameTest
{
	[Fact]
	public void LaunchOnFreshSaveSetsDefaultsAndStarterGrant()
	{
		Boot();

		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.Contains("== scene MainMenu", Output.ToString());
		Assert.True(Data.CanLoad());
		Assert.True(Data.IsHeroUnlocked(9) && Data.IsHeroUnlocked(12));
		// Hero 9 starts with nothing worn (0) and hero 12 with item 4. That is why item 4's
		// inventory count below is 0 while the starter copy of item 23 counts 1.
		Assert.Equal((0, 4), (Data.LoadHeroEquipment(9), Data.LoadHeroEquipment(12)));
		Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.TUTORIAL));
		var player = PlayerController.Instance;
		// The starter grant is 300 emeralds, 30 sapphires and no EXP, and it is also stored, as
		// the next assertion reads back from Data.
		Assert.Equal((300, 30, 0), (player.Emerald, player.Sapphire, player.EXP));
		Assert.Equal((300, 30), (Data.LoadEmerald(), Data.LoadSapphire()));
		Assert.Equal((1, 0), (player.GetEquipAmount(23), player.GetEquipAmount(4)));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(false, 300)]
	[InlineData(true, 999)]
	public void LaunchWipesOnlyAnUnfinishedProfile(bool finished, int emeralds)
	{
		Data.SaveEmerald(999);
		// Only the tutorial flag decides the wipe. An unfinished profile is reset to the starter
		// 300 emeralds with hero 9 unlocked again; a finished one keeps its 999 emeralds and gets
		// no starter heroes. Save stores the flag before the launch reads it.
		ObscuredPrefs.SetBool(ZenvonixConstants.DATA_TUTORIAL_FINISHED, finished);
		ObscuredPrefs.Save();

		Boot();

		Assert.Equal(emeralds, Data.LoadEmerald());
		Assert.Equal(!finished, Data.IsHeroUnlocked(9));
	}

	[Fact]
	public void LaunchWithoutArtworkShowsTheErrorAndStops()
	{
		// The engine reads StreamingAssets and Resources beside the program: point it at a copy without the artwork.
		string baseDir = Path.Combine(SaveDir, "app");
		// Copies only the Resources tree into the new base directory, so nothing else that
		// normally sits beside the program is present there.
		foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(baseDir, Path.GetRelativePath(AppContext.BaseDirectory, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		// The trailing separator matches the form AppContext.BaseDirectory normally has. The
		// setting is cleared in finally so that a failed boot does not leave the engine pointed at
		// the copy.
		AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", baseDir + Path.DirectorySeparatorChar);
		try { Boot(); }
		finally { AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", null); }

		// The launch stays on the splash with its error panel up and writes no save.
		Assert.Equal("SplashSetup", Engine.SceneName);
		Assert.True(UnityEngine.Object.FindObjectOfType<SplashMenuController>().errorPanel.activeSelf);
		Assert.Contains("panel SplashMenuController.errorPanel", Show());
		Assert.False(Data.CanLoad());
	}

	[Fact]
	public void ResetButtonWipesTheSaveAndRestartsTheSplash()
	{
		BootFinished();
		// The 50 emeralds added here show that the reset wipes current values: the balance reads 0
		// right after, and only the next launch restores the starter 300.
		PlayerController.Instance.AddEmerald(50);

		Run("click ResetButton", "wait 1");

		Assert.Equal("SplashSetup", Engine.SceneName);
		Assert.False(Data.CanLoad());
		Assert.Equal(0, Data.LoadEmerald());
		// Repeats Boot's input sequence on the restarted splash.
		Run("wait 15", "tap", "wait 10");
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.Equal(300, Data.LoadEmerald());
	}

	[Fact]
	public void MainMenuTutorialGreetsGivesTheChestAndEquipsAHero()
	{
		Boot();
		// The two taps step through the tutorial greeting. The chest it then offers holds Hero
		// Amulet, and opening it moves the tutorial step to 2.
		Run("tap", "wait 2", "tap", "wait 5");
		Assert.Equal("Hero Amulet.psd", UnityEngine.Object.FindObjectOfType<OpenBoxController>().itemSprite.spriteName);
		Run("click OpenBoxButton", "wait 3");
		Assert.Equal(2, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));

		Run("tap", "wait 3", "click MainMenuButton action=SHOW_SELECT_HERO", "wait 2", "tap", "wait 2",
			"click SelectHeroButton unitID=9", "wait 1", "click SelectHeroDetailButton action=SHOW", "wait 1",
			"click SelectHeroDetailButton action=EQUIP_UNEQUIP", "wait 1", "click SelectHeroDetailButton action=EQUIP", "wait 1",
			"click MainMenuButton action=HIDE_SELECT_HERO", "wait 2");

		// The hero-select steps leave hero 9 wearing item 23, the inventory copy used up, the
		// tutorial at step 3 and the detail panel closed.
		Assert.Equal(23, Data.LoadHeroEquipment(9));
		Assert.Equal(0, PlayerController.Instance.GetEquipAmount(23));
		Assert.Equal(3, ObscuredPrefs.GetInt(ZenvonixConstants.DATA_TUTORIAL));
		Assert.Contains("equipmentRoot.equipmentName: HErO AmULET", Output.ToString());
		Assert.DoesNotContain("panel SelectHeroDetailController", Show());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SaveHashReportsEditsMadeOutsideTheGame()
	{
		// The analytics object is created first so the hash check has somewhere to report. A save
		// through Data keeps the hash in step; a direct ObscuredPrefs write leaves it stale, which
		// CanLoad still accepts but reports as one analytics event.
		new GameObject("ga").AddComponent<AzureGoogleAnalytics>();
		Assert.False(Data.CanLoad());

		Data.SaveEmerald(120);
		Assert.True(Data.CanLoad());
		Assert.Null(AzureGoogleAnalytics.Instance.ga.LastEvent);

		ObscuredPrefs.SetInt(ZenvonixConstants.DATA_EMERALD, 5000);
		Assert.True(Data.CanLoad());
		Assert.Equal("Other/Data Modified/Save Data Modified/0", AzureGoogleAnalytics.Instance.ga.LastEvent);

		// Deleting the data removes the save, so CanLoad is false again.
		Data.DeleteData();
		Assert.False(Data.CanLoad());
	}
}
