// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUILayoutOption) and Gizmos: nothing is drawn; text is recorded and buttons answer clicks queued through StandIn.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		// The text drawn by labels and buttons since the start of this frame's OnGUI pass.
		internal static readonly List<string> s_Text = new List<string>();
		// Button labels a test clicked; each is used up by the next button drawn with that label.
		internal static readonly List<string> s_Clicks = new List<string>();

		static GUI()
		{
			Engine.s_ModuleUpdate += dt => s_Text.Clear();
			Engine.s_Reset += () =>
			{
				s_Text.Clear();
				s_Clicks.Clear();
				matrix = Matrix4x4.identity;
				color = contentColor = backgroundColor = Color.white;
				enabled = true;
			};
		}

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		public static void Label(Rect position, string text) { Draw(text); }

		internal static void Draw(string text) { s_Text.Add(text ?? ""); }

		internal static bool Press(string text)
		{
			Draw(text);
			if (!enabled || !s_Clicks.Remove(text ?? "")) return false;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public sealed class GUIStyle
	{
		public GUIStyle() { name = ""; }
		public string name { get; set; }

		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
