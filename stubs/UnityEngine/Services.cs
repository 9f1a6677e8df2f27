// Stand-in for the Unity engine (UnityEngine): application, clock, screen, input, saved preferences,
// resources, web requests, logging, sound, camera and materials, with only the members that the
// game's scripts and the Player call. Unity does not run here; this is not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage { Arabic, Chinese, English, French, German, Hindi, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get; internal set; }
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "quabeTix", "Domino");
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Domino_Data"); } }
		internal static bool quitRequested, quitCancelled;

		// the language of this machine's user, as the system names it
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage lang;
				if (CultureInfo.CurrentUICulture.Name.Length == 0) return SystemLanguage.English; // the C locale
				string name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(name, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// Only logged; Unity opens the address in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { quitRequested = true; }
		public static void CancelQuit() { quitCancelled = true; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		internal static float levelLoadTime;
		public static float timeScale = 1;
		/// <summary>
		/// Always the engine's fixed step: timeScale is not applied, whereas Unity scales deltaTime
		/// by it.
		/// </summary>
		public static float deltaTime { get { return Engine.step; } }
		public static float smoothDeltaTime { get { return Engine.step; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size; Unity reports the actual window.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode { R }

	public enum TouchPhase { Began, Moved }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	// input as the host passes it: keys held and pressed this frame, mouse buttons, axes, touches
	public static class Input
	{
		public static readonly HashSet<string> keys = new HashSet<string>();
		public static readonly HashSet<string> keysDown = new HashSet<string>();
		public static readonly bool[] mouseButtons = new bool[3];
		public static readonly bool[] mouseButtonsUp = new bool[3];
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Touch[] touches = new Touch[0];
		internal static Vector2? click;
		internal static string typed;
		internal static Vector2 scroll;
		internal static bool scrolling;

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(string name) { return keys.Contains(name); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString().ToLower()); }
		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp[button]; }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }

		// a click of the left button at a screen point, in the next frame
		public static void Click(float x, float y) { click = new Vector2(x, y); mouseButtons[0] = true; mouseButtonsUp[0] = true; }
		// text typed into the focused text field, in the next frame
		public static void Type(string text) { typed = text; }
		// a key pressed and held for the next frame
		public static void Press(string key) { keys.Add(key); keysDown.Add(key); }
		// the wheel or a trackpad scrolled by (dx, dy) in the next frame
		public static void Scroll(float dx, float dy) { scroll = new Vector2(dx, dy); scrolling = true; axes["Mouse ScrollWheel"] = dy; }

		internal static void EndFrame()
		{
			if (click != null || mouseButtonsUp[0]) { mouseButtons[0] = false; mouseButtonsUp[0] = false; }
			click = null;
			typed = null;
			if (scrolling) { scrolling = false; axes.Remove("Mouse ScrollWheel"); }
			foreach (string k in keysDown) keys.Remove(k);
			keysDown.Clear();
		}
	}

	// saved preferences, in one file under the player's data folder
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { JsonElement v; return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { JsonElement v; return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { JsonElement v; return Values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetFloat(string key, float value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// the game's Resources folder, copied beside the build
	public static class Resources
	{
		/// <summary>
		/// Any file found comes back as a TextAsset with its whole text, whatever its kind, where
		/// Unity returns the asset's own type.
		/// </summary>
		public static Object Load(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (!File.Exists(full)) {
				string dir = Path.GetDirectoryName(full);
				full = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			}
			return full == null ? null : new TextAsset { name = Path.GetFileNameWithoutExtension(full), text = File.ReadAllText(full) };
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	// a real HTTP request, done when made; with the setting WWW_SERVER=http://127.0.0.1:PORT every
	// request goes to $WWW_SERVER/<host><path and query> on this machine instead
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (!string.IsNullOrEmpty(server)) url = server.TrimEnd('/') + "/" + url.Substring(url.IndexOf("://") + 3);
			try {
				HttpResponseMessage r = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = r.Content.ReadAsStringAsync().Result;
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch (Exception e) {
				text = string.Empty;
				error = (e.InnerException ?? e).Message;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The machine name, not Unity's hardware-derived identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// plays its clip for the clip's length on the game's clock
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float endTime = -1;
		public bool isPlaying { get { return Time.time < endTime; } }
		public void Play() { endTime = Time.time + (clip != null ? clip.length : 0); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		/// <summary>
		/// Found by object name; Unity takes the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { GameObject o = GameObject.Find("Main Camera"); return o != null ? o.GetComponent<Camera>() : null; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
	}

	public class Texture : Object { }

	public class RenderTexture : Texture { }

	public class MeshRenderer : Component
	{
		public Material[] materials = new Material[0];
		/// <summary>
		/// The getter hands back the stored material itself, where Unity first clones a shared
		/// material for this renderer, so here a change reaches every renderer holding it.
		/// </summary>
		public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { materials = new Material[] { value }; } }
	}
}
