// Stand-in for the Unity engine API (UnityEngine): immediate-mode GUI. Draws nothing; records each control with its
// screen rect and text, and hands a click or typed text the host placed at a screen point to the first control under it.
// Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GuiRecord
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public override string ToString() => Kind + " " + Rect + " \"" + Text + "\"";
	}

	internal static class GuiState
	{
		sealed class Pending { public Vector2 At; public string Text; }
		static List<Pending> queued = new List<Pending>(), active = new List<Pending>();
		static List<GuiRecord> drawing = new List<GuiRecord>();
		internal static Vector2 Offset;
		internal static List<GuiRecord> LastDrawn { get; private set; } = new List<GuiRecord>();

		internal static void BeginFrame()
		{
			active = queued;
			queued = new List<Pending>();
			drawing = new List<GuiRecord>();
			Offset = Vector2.zero;
			GUI.color = Color.white;
		}
		internal static void EndFrame()
		{
			LastDrawn = drawing;
			drawing = new List<GuiRecord>();
			active.Clear();
			Offset = Vector2.zero;
		}
		internal static void QueueClick(float x, float y) => queued.Add(new Pending { At = new Vector2(x, y) });
		internal static void QueueType(float x, float y, string t) => queued.Add(new Pending { At = new Vector2(x, y), Text = t ?? "" });
		internal static void Reset()
		{
			queued.Clear(); active.Clear(); drawing.Clear();
			LastDrawn = new List<GuiRecord>();
			Offset = Vector2.zero;
			GUI.color = Color.white;
		}

		internal static Rect Record(string kind, Rect r, string text)
		{
			var s = new Rect(r.x + Offset.x, r.y + Offset.y, r.width, r.height);
			drawing.Add(new GuiRecord { Kind = kind, Rect = s, Text = text });
			return s;
		}
		// The first pending input of the kind (click: Text null; typing: Text set) inside the screen rect, consumed.
		static Pending Take(Rect screen, bool typing)
		{
			int i = active.FindIndex(p => (p.Text != null) == typing && screen.Contains(p.At));
			if (i < 0) return null;
			var p = active[i];
			active.RemoveAt(i);
			return p;
		}
		internal static bool Button(Rect r, string text) => Take(Record("Button", r, text), false) != null;
		internal static string Field(string kind, Rect r, string text)
		{
			int at = drawing.Count;
			var p = Take(Record(kind, r, text), true);
			if (p == null) return text;
			drawing[at].Text = p.Text;
			return p.Text;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color { get; set; } = Color.white;
		public static bool Button(Rect position, string text) => GuiState.Button(position, text);
		/// <summary>
		/// The style is ignored here, so the control is recorded and hit-tested from the rect
		/// alone, as in the overload without one; the engine draws the control with the style.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) => GuiState.Button(position, text);
		public static bool Button(Rect position, Texture image, GUIStyle style) => GuiState.Button(position, image?.name);
		public static void Label(Rect position, string text) => GuiState.Record("Label", position, text);
		public static void Label(Rect position, string text, GUIStyle style) => GuiState.Record("Label", position, text);
		public static void Label(Rect position, Texture image) => GuiState.Record("Label", position, image?.name);
		public static string TextField(Rect position, string text) => GuiState.Field("TextField", position, text);
		public static string TextArea(Rect position, string text) => GuiState.Field("TextArea", position, text);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => Window(id, clientRect, func, text, null);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			GuiState.Record("Window", clientRect, text);
			var saved = GuiState.Offset;
			GuiState.Offset = saved + clientRect.position;
			try { func?.Invoke(id); }
			finally { GuiState.Offset = saved; }
			// Always returns clientRect unchanged, since nothing here can drag a window; the
			// engine returns the window's current rect.
			return clientRect;
		}
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public RectOffset overflow = new RectOffset();
	}
}
