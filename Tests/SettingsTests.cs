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

	static string Page() { return GUI.drawn.Single(c => c.skin == "skinArrowLeft" && c.kind == "Label").text; }

	string ClickAt(Control c, float fraction) { return Do("click " + (c.rect.x + c.rect.width * fraction) + " " + (c.rect.y + c.rect.height / 2)); }

	[Fact]
	public void ThreePagesByArrowsKeysAndAHorizontalScroll()
	{
		OpenSettings();
		Assert.Equal("Play Mode", Page());
		Do("click 790 130");
		Assert.Equal("Options", Page());
		Do("click 790 130");
		Assert.Equal("Options", Page());
		Do("key left");
		Assert.Equal("Play Mode", Page());
		Do("scroll 0 1");
		Do("scroll -6 0");
		Assert.Equal("Style", Page());
		Do("scroll -6 0");
		Do("key left");
		Do("click 490 130");
		Assert.Equal("Style", Page());
		Do("key right");
		Assert.Equal("Play Mode", Page());
	}

	[Fact]
	public void StylesCycleAndTheSetTypeSizesTheSet()
	{
		OpenSettings();
		Do("key left");
		for (int i = 1; i <= 5; i++) {
			Click("Button", "Tiles");
			Assert.Equal(i % 5, GUISettingss.tileType);
		}
		Click("Button", "Table");
		Assert.Equal(1, GUISettingss.tableType);
		Click("SelectionGrid", "Double Nine");
		Assert.Equal(new[] { 9, 55 }, new[] { GUISettingss.iSetType, GUISettingss.iSetSize });
		Click("SelectionGrid", "Double Six");
		Assert.Equal(new[] { 6, 28 }, new[] { GUISettingss.iSetType, GUISettingss.iSetSize });
	}

	[Fact]
	public void PlayersSeatsAndDifficulty()
	{
		OpenSettings();
		Click("SelectionGrid", "Two Players");
		Assert.Equal(2, GUISettingss.iPlayerCount);
		Do("click 560 330");
		Assert.False(GUISettingss.players[2]);
		Click("SelectionGrid", "Intermediate");
		Assert.Equal(1, GUISettingss.selDifficulty);
		Do("click 710 250");
		Assert.True(GUISettingss.players[1] && GUISettingss.passAndPlay);
		Assert.NotNull(Drawn("Label", "Pass and Play"));
		Click("SelectionGrid", "Advanced");
		Assert.Equal(1, GUISettingss.selDifficulty);
		Click("SelectionGrid", "Four Players");
		Assert.Equal(4, GUISettingss.iPlayerCount);
		Do("click 560 330");
		Do("click 710 250");
		Assert.True(GUISettingss.players[2] && !GUISettingss.players[1] && GUISettingss.passAndPlay);
		Click("SelectionGrid", "Online");
		Assert.Equal(new[] { 2, 2 }, new[] { GUISettingss.selPlayerCounts, GUISettingss.iPlayerCount });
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
		Assert.Equal(new[] { true, true, false, true }, new[] { GUISettingss.isOrderClockwise, GUISettingss.keepStealing, GUISettingss.showInstructions, GUISettingss.fasterRender });
		Control[] sliders = GUI.drawn.Where(c => c.kind == "Slider").ToArray();
		ClickAt(sliders[0], 0.02f);
		Assert.Equal(3, GUISettingss.iRackCount);
		Assert.NotNull(Drawn("Label", "Initial Hand: Three Tiles"));
		ClickAt(sliders[0], 0.99f);
		Assert.Equal(7, GUISettingss.iRackCount);
		ClickAt(sliders[1], 0.5f);
		ClickAt(sliders[2], 0);
		Assert.Equal(new[] { 0.5f, 0f }, new[] { GUISettingss.volumeFX, GUISettingss.volumeBG });
	}
}
