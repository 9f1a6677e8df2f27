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
		Assert.StartsWith("level Game", Do("wait 2"));
		Assert.Equal(1, PlayerPrefs.GetInt("Runs"));
		Assert.False(GUIAbout.unlocked);
	}
}
