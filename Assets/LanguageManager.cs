/*
 * Loads one language's texts into a shared table and looks keys up in it. GetText returns a key
 * unchanged until LoadLanguage has filled the table, and allDone is true only after a load has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The game's texts in the chosen language: Resources/Languages/<language>.txt, one "Key=Text" a line
public class LanguageManager {

	[System.NonSerialized]
	public static string[] langNames = { "Arabic", "Chinese", "English", "French", "German", "Hindi", "Italian", "Japanese", "Korean", "Portuguese", "Russian", "Spanish" };
	[System.NonSerialized]
	public static bool allDone = false;
	private static Dictionary<string, string> texts = new Dictionary<string, string> ();

	public static IEnumerator LoadLanguage (int language) {
		allDone = false;
		TextAsset data = (TextAsset)Resources.Load ("Languages/" + langNames [language]);
		Dictionary<string, string> loaded = new Dictionary<string, string> ();
		foreach (string line in data.text.Split ('\n')) {
			int equal = line.IndexOf ('=');
			// A line with no '=' or one starting with '=' is skipped, a repeated key keeps its
			// last text, and a literal backslash-n becomes a line break.
			if (equal > 0) loaded [line.Substring (0, equal)] = line.Substring (equal + 1).Replace ("\\n", "\n");
		}
		// The new table replaces the old in one assignment, so GetText never reads a half-filled
		// table.
		texts = loaded;
		allDone = true;
		yield break;
	}

	public static string GetText (string key) {
		string text;
		return texts.TryGetValue (key, out text) ? text : key;
	}
}
