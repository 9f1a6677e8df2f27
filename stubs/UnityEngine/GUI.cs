// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine.GUI): each control drawn in a frame
// is recorded with its kind, text, skin, absolute rect and value, and a click at a screen point goes to
// the first enabled control drawn there (groups, scroll views, windows and GUI.matrix taken into
// account); a text field takes the focus by a click and gets the typed text. Only the members that
// the game's scripts and the Player call. Unity does not run here; this is not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

	public enum ScaleMode { StretchToFill }

	public enum EventType { Repaint, ScrollWheel }

	public class Event
	{
		public EventType type;
		public Vector2 delta;
		/// <summary>
		/// Outside a scroll this is a new Repaint event, whereas Unity calls OnGUI once for each
		/// input, layout and repaint event.
		/// </summary>
		public static Event current { get { return Input.scrolling ? new Event { type = EventType.ScrollWheel, delta = Input.scroll } : new Event(); } }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public TextAnchor alignment;
		const float lineHeight = 20, charWidth = 8;

		// the height of the text wrapped to a width
		public float CalcHeight(GUIContent content, float width)
		{
			// Measures with fixed 8-pixel characters and 20-pixel lines rather than the style's
			// font: width 100 fits 12 characters, so a 30-character line takes 3 lines, 60 pixels.
			int perLine = Math.Max(1, (int)(width / charWidth)), lines = 0;
			foreach (string line in content.text.Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
			return lines * lineHeight;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
		public GUISkin(string name) { this.name = name; }
	}

	public sealed class Control
	{
		public string kind, text, skin, value;
		public Rect rect;
		public override string ToString() { return string.Format("{0} \"{1}\" [{2}] {3}{4}", kind, text.Replace("\n", "\\n"), skin, rect, value == null ? string.Empty : " = " + value); }
	}

	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin("default");
		static GUISkin currentSkin;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static readonly List<Control> drawn = new List<Control>();
		static readonly Stack<Rect[]> areas = new Stack<Rect[]>();
		static Rect offset, clip;      // of groups, scroll views and windows, in GUI space
		static Rect? focus;

		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }

		internal static void BeginFrame() { drawn.Clear(); }

		internal static void BeginOnGUI()
		{
			currentSkin = null;
			enabled = true;
			matrix = Matrix4x4.identity;
			areas.Clear();
			offset = new Rect();
			clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
		}

		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		static Rect Intersect(Rect r, Rect c)
		{
			float x0 = Math.Max(r.x, c.x), y0 = Math.Max(r.y, c.y);
			float x1 = Math.Min(r.x + r.width, c.x + c.width), y1 = Math.Min(r.y + r.height, c.y + c.height);
			return new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
		}

		// records a control that shows on screen; true when this frame's click lands on it
		static bool Draw(string kind, Rect position, string text, string skinName, string value, bool takesClicks, out Rect screen)
		{
			Rect local = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
			screen = ToScreen(local);
			Rect visible = Intersect(ToScreen(Intersect(local, clip)), new Rect(0, 0, Screen.width, Screen.height));
			if (visible.width <= 0 || visible.height <= 0) return false;
			drawn.Add(new Control { kind = kind, text = text, skin = skinName, rect = screen, value = value });
			if (!takesClicks || Input.click == null || !enabled || !visible.Contains(Input.click.Value)) return false;
			focus = null;
			Input.click = null;
			return true;
		}

		static bool Draw(string kind, Rect position, string text, string value, bool takesClicks)
		{
			Rect screen;
			return Draw(kind, position, text, skin.name, value, takesClicks, out screen);
		}

		public static void Label(Rect position, string text) { Draw("Label", position, text, null, false); }
		public static void Label(Rect position, string text, GUIStyle style) { Rect s; Draw("Label", position, text, style.name, null, false, out s); }
		public static void Box(Rect position, string text) { Draw("Box", position, text, null, false); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { Draw("Texture", position, image != null ? image.name : string.Empty, null, false); }
		public static bool Button(Rect position, string text) { return Draw("Button", position, text, null, true); }
		public static bool Toggle(Rect position, bool value, string text) { return Draw("Toggle", position, text, value ? "on" : "off", true) ? !value : value; }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect screen;
			Vector2? click = Input.click;
			if (!Draw("Slider", position, string.Empty, skin.name, value.ToString("0.##"), true, out screen)) return value;
			const float thumb = 10;
			// Unity's slider can be dragged, but here the value only jumps to a click: at screen x
			// 100 and width 210, a click at x 155 gives (155 - 100 - 5) / 200 = 0.25 of the range.
			return leftValue + Mathf.Clamp((click.Value.x - screen.x - thumb / 2) / (screen.width - thumb), 0, 1) * (rightValue - leftValue);
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount), result = selected;
			float w = position.width / xCount, h = position.height / rows;
			for (int i = 0; i < texts.Length; i++)
				if (Draw("SelectionGrid", new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h), texts[i], i == selected ? "on" : "off", true)) result = i;
			return result;
		}

		public static string TextField(Rect position, string text) { return Field("TextField", position, text, text); }
		public static string PasswordField(Rect position, string password, char maskChar) { return Field("PasswordField", position, password, new string(maskChar, password.Length)); }

		static string Field(string kind, Rect position, string text, string shown)
		{
			Rect screen;
			if (Draw(kind, position, shown, skin.name, null, true, out screen)) focus = screen;
			if (focus.HasValue && focus.Value.Equals(screen) && enabled && Input.typed != null) { text += Input.typed; Input.typed = null; }
			return text;
		}

		static void Push(Rect position, Vector2 scroll)
		{
			areas.Push(new Rect[] { offset, clip });
			clip = Intersect(new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height), clip);
			offset = new Rect(position.x + offset.x - scroll.x, position.y + offset.y - scroll.y, 0, 0);
		}

		static void Pop() { Rect[] saved = areas.Pop(); offset = saved[0]; clip = saved[1]; }

		public static void BeginGroup(Rect position) { Push(position, Vector2.zero); }
		public static void EndGroup() { Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			Push(position, scrollPosition);
			// Unity returns the position the user scrolled or dragged to and draws scrollbars;
			// here the given position comes back unchanged and viewRect is ignored.
			return scrollPosition;
		}

		public static void EndScrollView() { Pop(); }

		public delegate void WindowFunction(int id);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Draw("Window", clientRect, text, null, false);
			Push(clientRect, Vector2.zero);
			func(id);
			Pop();
			return clientRect;
		}

		public static void DragWindow() { }
	}
}
