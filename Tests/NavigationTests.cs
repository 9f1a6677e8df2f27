/*
 * Drives the navigation bar. Each button loads its level and marks its own grid entry as "on".
 * Going to Game saves the settings and flags an important change, and quitting saves and writes to
 * the analytics log. New Game starts a fresh game only after the rules changed. A locked TresDm
 * build draws no bar.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class NavigationTests : Game
{
	[Fact]
	public void BarOpensEachScreenAndMarksTheCurrentOne()
	{
		Start();
		Do("wait 5");
		Assert.NotNull(Drawn("Button", "New Game"));
		Assert.StartsWith("level Settings", Click("Button", "Settings"));
		Assert.Equal("on", Drawn("SelectionGrid", "Settings").value);
		Assert.StartsWith("level Instructions", Click("Button", "Instructions"));
		Assert.Equal("on", Drawn("SelectionGrid", "Instructions").value);
		Assert.StartsWith("level About", Click("Button", "About"));
		Assert.Equal("on", Drawn("SelectionGrid", "About").value);
		Assert.StartsWith("level Game", Click("Button", "Game"));
	}

	[Fact]
	public void GoingToGameSavesTheSettingsAndQuitSavesAndIsLogged()
	{
		Start();
		Do("wait 5");
		Click("Button", "Settings");
		Do("key left");
		Click("Button", "Tiles");
		Click("SelectionGrid", "Double Nine");
		Click("Button", "Game");
		Assert.Equal(1, PlayerPrefs.GetInt("TileType"));
		Assert.Equal(9, PlayerPrefs.GetInt("SetType"));
		Assert.True(GUINavegation.importantChange);
		Click("Button", "Settings");
		Do("key left");
		Click("Button", "Table");
		Do("quit");
		Assert.True(Engine.quit);
		Assert.Contains("Quit Game", File.ReadAllText(Directory.GetFiles(Analytiks.logspath)[0]));
		// Clears the table choice in memory, so the value after the restart can only come from
		// what was saved.
		GUISettings.tableType = 0;
		Start();
		Do("wait 1");
		Assert.Equal(new[] { 1, 1, 9 }, new[] { GUISettings.tileType, GUISettings.tableType, GUISettings.iSetType });
	}

	[Fact]
	public void NewGameStartsAFreshGameOnlyWhenTheRulesChanged()
	{
		Start();
		Do("wait 5");
		GUISettings.startNewGame = false;
		Click("Button", "New Game");
		// With nothing changed, New Game sets neither flag.
		Assert.False(GUISettings.startNewGame || GUINavegation.importantChange);
		// A changed rack count makes the rules differ, and the saved game chain is expected to be
		// emptied.
		GUISettings.iRackCount = 4;
		GUISettings.gameChain = "saved game";
		Click("Button", "New Game");
		Assert.True(GUISettings.startNewGame && GUISettings.fullNewGame);
		Assert.Equal(string.Empty, GUISettings.gameChain);
	}

	[Fact]
	public void ALockedTresDmBuildShowsNoBar()
	{
		Start(AppStore.TresDm);
		// The output is only the level line, so the last frame drew no control at all.
		Assert.Equal("level Game\n", Do("wait 5"));
	}
}
