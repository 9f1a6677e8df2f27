using System;
using System.Globalization;
using System.Text;
using UnityEngine;

// The host example: it does Unity's part for the game's scripts on the engine stand-in. It registers
// the levels, starts at "Splash" and reads typed commands; after each one it prints the level and
// every control that the last frame drew.
public static class Host
{
	const float inputTime = 0.25f;

	public static void Start(AppStore appStore)
	{
		Levels.Register(appStore);
		Engine.Start("Splash");
	}

	// wait S, click X Y, type TEXT, key NAME, scroll DX DY, hover NAME, leave NAME, objects, quit
	public static string Do(string line)
	{
		string[] words = line.Trim().Split(' ');
		string rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length + 1) : string.Empty;
		StringBuilder output = new StringBuilder();
		switch (words[0]) {
		case "wait": Engine.Run(float.Parse(rest)); break;
		case "click": Input.Click(float.Parse(words[1]), float.Parse(words[2])); Engine.Run(inputTime); break;
		case "type": Input.Type(rest); Engine.Run(inputTime); break;
		case "key": Input.Press(rest); Engine.Run(inputTime); break;
		case "scroll": Input.Scroll(float.Parse(words[1]), float.Parse(words[2])); Engine.Run(inputTime); break;
		case "hover": Engine.Send(rest, "OnMouseEnter"); Engine.Run(inputTime); break;
		case "leave": Engine.Send(rest, "OnMouseExit"); Engine.Run(inputTime); break;
		case "quit": Engine.Quit(); break;
		case "objects":
			foreach (GameObject o in Engine.Objects) {
				MeshRenderer r = o.GetComponent<MeshRenderer>();
				output.AppendLine("object " + o.name + " " + o.transform.position + " " + o.transform.eulerAngles +
					(r == null ? string.Empty : " " + string.Join(", ", Array.ConvertAll(r.materials, m => m == null ? "none" : m.name + " " + m.color))));
			}
			break;
		default: output.AppendLine("unknown command: " + line); break;
		}
		output.AppendLine("level " + Application.loadedLevelName);
		foreach (Control c in GUI.drawn) output.AppendLine(c.ToString());
		return output.ToString();
	}

	public static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start(args.Length > 0 ? Enum.Parse<AppStore>(args[0]) : AppStore.Desktop);
		Engine.Frame();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			Console.Write(Do(line));
			Console.Out.Flush();
		}
	}
}
