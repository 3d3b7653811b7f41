// The stand-in engine's controls for the rendering module: read what OnGUI drew and click its buttons.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class StandIn
	{
		// The text of the labels and buttons the last OnGUI pass drew, in order.
		public static IReadOnlyList<string> GuiText { get { return GUI.s_Text; } }

		// Queues a click on the button with this label: the next GUI.Button or GUILayout.Button drawn with it returns true.
		public static void ClickGUIButton(string label) { GUI.s_Clicks.Add(label); }
	}
}
