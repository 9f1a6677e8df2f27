/*
 * A locked game leaves Game for About between 8.5 and 9.5 seconds after start and asks for a full
 * new game.
 */
using UnityEngine;
using Xunit;

public class TrialTests : Game
{
	[Fact]
	public void LockedGameOpensAboutOnceTheBoardHoldsTilesFor5Seconds()
	{
		Start();
		Do("wait 5");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.StartsWith("level Game", Do("wait 3.5"));
		Assert.StartsWith("level About", Do("wait 1"));
		Assert.True(GUISettings.startNewGame && GUISettings.fullNewGame);
	}
}
