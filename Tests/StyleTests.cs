/*
 * Checks that the mesh materials of the tiles, the table and the logo follow the style chosen in
 * Settings, including a change made directly to GUISettings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StyleTests : Game
{
	static string[] Materials(string name)
	{
		return GameObject.Find(name).GetComponent<MeshRenderer>().materials.Select(m => m.name).ToArray();
	}

	[Fact]
	public void TileAndTableMaterialsFollowTheChoice()
	{
		Start();
		Do("wait 5");
		Assert.Equal(new[] { "TileBase0", "TileNumbers10", "TileNumbers20" }, Materials("TileObj0"));
		Click("Button", "Settings");
		Do("key left");
		Click("Button", "Tiles");
		// Two clicks take tileType from 0 to 2, which selects TileBase2, TileNumbers12 and
		// TileNumbers22.
		Click("Button", "Tiles");
		Click("Button", "Table");
		Click("Button", "Game");
		string objects = Do("objects");
		Assert.Contains("object TileObj27 (5, 0, 0) (0, 0, 0) TileBase2 ", objects);
		Assert.Equal(new[] { "TileBase2", "TileNumbers12", "TileNumbers22" }, Materials("TileObj5"));
		Assert.Equal(new[] { "Table1" }, Materials("Mesa"));
		Assert.Equal(new[] { "Logo1" }, Materials("Logo"));
		GUISettings.tileType = 4;
		Do("wait 0.1");
		Assert.Equal("TileBase4", Materials("TileObj0")[0]);
	}
}
