/*
 * Switches the language with the Settings flags and checks that every visible text follows at once
 * and that the choice survives a restart. Also checks that all language files have English's keys
 * in the same order, and that a first start uses the system UI language.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class LanguageTests : Game
{
	[Fact]
	public void AFlagSwitchesEveryTextAtOnceAndTheNextStartKeepsIt()
	{
		Start();
		Do("wait 5");
		Click("Button", "Settings");
		// Clicks fixed screen points where the French and then the Japanese flags are drawn.
		// Japanese is index 7 in langNames.
		Do("click 490 690");
		Assert.NotNull(Drawn("Label", "Mode de jeu"));
		Assert.NotNull(Drawn("Button", "Paramètres"));
		Do("click 730 690");
		Assert.Equal(7, GUISettings.defaultLanguage);
		Assert.NotNull(Drawn("Label", "プレイモード"));
		Assert.NotNull(Drawn("Button", "設定"));
		Click("Button", "ゲーム");
		// Restarts within the same test, so the Japanese text afterwards must come from the saved
		// choice.
		Start();
		Do("wait 1");
		Assert.True(LanguageManager.allDone);
		Assert.Equal("ゲーム", LanguageManager.GetText("Game"));
		Assert.Equal(7, GUISettings.defaultLanguage);
	}

	static string[] Keys(string language)
	{
		string file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources/Languages", language + ".txt");
		// The key is the text before the first '='. Every line must contain '='.
		return System.Array.ConvertAll(System.IO.File.ReadAllLines(file), l => l.Substring(0, l.IndexOf('=')));
	}

	[Fact]
	public void EveryLanguageHoldsEveryKey()
	{
		Assert.Contains("Seven", Keys("English"));
		// Assert.Equal compares the arrays element by element, so both the set of keys and their
		// order must match English.
		foreach (string language in LanguageManager.langNames) Assert.Equal(Keys("English"), Keys(language));
	}

	[Fact]
	public void AFirstStartTakesTheSystemLanguage()
	{
		// German is index 4. The culture is restored before the asserts so it does not carry into
		// other tests.
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		Start();
		Do("wait 5");
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Assert.Equal(4, GUISettings.defaultLanguage);
		Assert.NotNull(Drawn("Button", "Neues Spiel"));
	}
}
