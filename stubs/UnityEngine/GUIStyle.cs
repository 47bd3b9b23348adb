// Stand-in for Unity's IMGUI: GUIStyle, GUIStyleState, GUISkin, GUIContent, GUILayoutOption and Event.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public string name { get; set; } = "";
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal.background = other.normal.background;
			active.background = other.active.background;
		}

		// As in Unity: a style name means that style of the current skin.
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		public override string ToString() { return name; }
	}

	public class GUISkin : UnityEngine.Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		readonly HashSet<string> warned = new HashSet<string>();

		// Host side: adds a style of that name to the skin.
		public GUIStyle AddStyle(string styleName)
		{
			GUIStyle s = new GUIStyle { name = styleName };
			Array.Resize(ref customStyles, customStyles.Length + 1);
			customStyles[customStyles.Length - 1] = s;
			return s;
		}

		// A missing style warns (once per name) and gives a blank style of that name.
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in customStyles)
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			if (warned.Add(styleName))
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return new GUIStyle { name = styleName };
		}
	}

	public class GUIContent
	{
		public Texture image { get; set; }
		public string text { get; set; } = "";

		public GUIContent() { }
		public GUIContent(Texture image, string text) { this.image = image; this.text = text; }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public class Event
	{
		public static Event current { get; } = new Event();

		// GUI coordinates: y runs down from the top of the screen.
		public Vector2 mousePosition
		{
			get
			{
				Vector3 p = Input.mousePosition;
				return new Vector2(p.x, Screen.height - p.y);
			}
		}
	}
}
