/*
 * Drives the Settings screen through the Game test base. After each click, scroll or key, it
 * checks the static GUISettings fields and the controls drawn in GUI.drawn. Every test first calls
 * OpenSettings, which starts the game, waits five seconds to reach the Game level and clicks the
 * Settings button.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : Game
{
	void OpenSettings()
	{
		Start();
		Do("wait 5");
		Click("Button", "Settings");
	}

	/// <summary>
	/// Single throws unless exactly one Label with the skinArrowLeft skin is drawn, so a page
	/// without its title fails the test here.
	/// </summary>
	static string Page() { return GUI.drawn.Single(c => c.skin == "skinArrowLeft" && c.kind == "Label").text; }

	/// <summary>
	/// Clicks at the given fraction of the control's width and at half its height: a rect at x 100
	/// with width 200 and fraction 0.5 gives a click at x 200.
	/// </summary>
	string ClickAt(Control c, float fraction) { return Do("click " + (c.rect.x + c.rect.width * fraction) + " " + (c.rect.y + c.rect.height / 2)); }

	[Fact]
	public void ThreePagesByArrowsKeysAndAHorizontalScroll()
	{
		OpenSettings();
		Assert.Equal("Play Mode", Page());
		Do("click 790 130");
		Assert.Equal("Options", Page());
		// Options is the last page, so a second right-arrow click does not wrap.
		Do("click 790 130");
		Assert.Equal("Options", Page());
		Do("key left");
		Assert.Equal("Play Mode", Page());
		Do("scroll 0 1");
		// The vertical scroll leaves the page alone; a horizontal scroll of -6 turns back from
		// Play Mode to Style, the first page.
		Do("scroll -6 0");
		Assert.Equal("Style", Page());
		Do("scroll -6 0");
		Do("key left");
		Do("click 490 130");
		Assert.Equal("Style", Page());
		Do("key right");
		Assert.Equal("Play Mode", Page());
		Do("key left");
		Assert.Equal(280, Drawn("Button", "Tiles").rect.x);
		// With the screen disabled, the right arrow no longer turns the page.
		GUISettings.disabled = true;
		Do("click 790 130");
		Assert.Equal("Style", Page());
	}

	[Fact]
	public void StylesCycleAndTheSetTypeSizesTheSet()
	{
		OpenSettings();
		Do("key left");
		for (int i = 1; i <= 5; i++) {
			Click("Button", "Tiles");
			// Five clicks take tileType through 1, 2, 3, 4 and back to 0.
			Assert.Equal(i % 5, GUISettings.tileType);
		}
		Click("Button", "Table");
		Assert.Equal(1, GUISettings.tableType);
		Click("SelectionGrid", "Double Nine");
		// Double Nine holds 10·11/2 = 55 tiles and Double Six holds 7·8/2 = 28.
		Assert.Equal(new[] { 9, 55 }, new[] { GUISettings.iSetType, GUISettings.iSetSize });
		Click("SelectionGrid", "Double Six");
		Assert.Equal(new[] { 6, 28 }, new[] { GUISettings.iSetType, GUISettings.iSetSize });
	}

	[Fact]
	public void PlayersSeatsAndDifficulty()
	{
		OpenSettings();
		Click("SelectionGrid", "Two Players");
		Assert.Equal(2, GUISettings.iPlayerCount);
		Do("click 560 330");
		Assert.False(GUISettings.players[2]);
		Click("SelectionGrid", "Intermediate");
		Assert.Equal(1, GUISettings.selDifficulty);
		Do("click 710 250");
		Assert.True(GUISettings.players[1] && GUISettings.passAndPlay);
		Assert.NotNull(Drawn("Label", "Pass and Play"));
		// With pass and play on, choosing Advanced is expected to leave selDifficulty at 1.
		Click("SelectionGrid", "Advanced");
		Assert.Equal(1, GUISettings.selDifficulty);
		Click("SelectionGrid", "Four Players");
		Assert.Equal(4, GUISettings.iPlayerCount);
		Do("click 560 330");
		Do("click 710 250");
		Assert.True(GUISettings.players[2] && !GUISettings.players[1] && GUISettings.passAndPlay);
		Click("SelectionGrid", "Online");
		Assert.Equal(new[] { 2, 2 }, new[] { GUISettings.selPlayerCounts, GUISettings.iPlayerCount });
		Assert.NotNull(Drawn("Button", "Check and Login"));
	}

	[Fact]
	public void OptionsTogglesHandSizeAndVolumes()
	{
		OpenSettings();
		Do("key right");
		Click("Toggle", "Clockwise Turns");
		Click("Toggle", "Keep Drawing");
		Click("Toggle", "Show Guide");
		Click("Toggle", "Faster Render");
		Assert.Equal(new[] { true, true, false, true }, new[] { GUISettings.isOrderClockwise, GUISettings.keepStealing, GUISettings.showInstructions, GUISettings.fasterRender });
		Control[] sliders = GUI.drawn.Where(c => c.kind == "Slider").ToArray();
		// Sliders are taken in draw order (hand size, effects volume, background volume); near the
		// left end the hand size is 3, near the right end it is 7.
		ClickAt(sliders[0], 0.02f);
		Assert.Equal(3, GUISettings.iRackCount);
		Assert.NotNull(Drawn("Label", "Initial Hand: Three Tiles"));
		ClickAt(sliders[0], 0.99f);
		Assert.Equal(7, GUISettings.iRackCount);
		ClickAt(sliders[1], 0.5f);
		ClickAt(sliders[2], 0);
		Assert.Equal(new[] { 0.5f, 0f }, new[] { GUISettings.volumeFX, GUISettings.volumeBG });
	}
}
