/*
 * Starts the game from the splash with saved PlayerPrefs or a version file in place, then advances
 * simulated time with wait. It checks the level name that Do reports, the Runs counter and the
 * lock.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SplashTests : Game
{
	[Fact]
	public void SplashOpensGameAfterTheIntroAndChecks()
	{
		Start();
		Assert.StartsWith("level Splash", Do("wait 1"));
		Assert.StartsWith("level Splash", Do("wait 2"));
		// The splash gives way to Game between three and five seconds after start.
		Assert.StartsWith("level Game", Do("wait 2"));
		Assert.Equal(1, PlayerPrefs.GetInt("Runs"));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void SavedSettingsAndRunsAreRestored()
	{
		PlayerPrefs.SetInt("Runs", 4);
		PlayerPrefs.SetInt("TileType", 3);
		PlayerPrefs.SetInt("SetType", 9);
		PlayerPrefs.SetInt("PlayerOrCPU1", 1);
		PlayerPrefs.Save();
		Start();
		Do("wait 1");
		// Each start adds one to Runs, so the saved 4 becomes 5.
		Assert.Equal(5, PlayerPrefs.GetInt("Runs"));
		Assert.Equal(new[] { 3, 9, 55 }, new[] { GUISettings.tileType, GUISettings.iSetType, GUISettings.iSetSize });
		Assert.True(GUISettings.players[1] && GUISettings.passAndPlay);
	}

	[Fact]
	public void AWrongKeyIsToldAndTheGameStaysLocked()
	{
		PlayerPrefs.SetString("Email", "player@example.com");
		PlayerPrefs.SetString("KeyCode", "0123456789ABCDEF0123");
		PlayerPrefs.Save();
		Start();
		Do("wait 2");
		Assert.NotNull(Drawn("Label", "The email or key code is not valid."));
		Assert.StartsWith("level Game", Do("wait 3"));
		Assert.False(GUIAbout.unlocked);
	}

	[Fact]
	public void ANewMajorVersionOffersTheDownloadOnTheSplashAndTheSettings()
	{
		// A major version of 41 in this file counts as newer, so a download button appears.
		File.WriteAllText(Path.Combine(folder, "mayorversion.txt"), "41");
		Start();
		Do("wait 2");
		Assert.NotNull(Drawn("Button", "Download New Version"));
		Do("wait 3");
		Assert.StartsWith("level Settings", Click("Button", "Settings"));
		Assert.NotNull(Drawn("Button", "Download New Version"));
	}

	[Fact]
	public void ALockedWebBuildOpensAbout()
	{
		Start(AppStore.Web);
		Assert.StartsWith("level About", Do("wait 5"));
	}
}
