// Stand-in for Unity's IMGUI: GUILayout, the automatic-layout controls (no geometry; controls record as GUI's do).
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
		public static void EndArea() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		/// <summary>
		/// The position given comes back unchanged, while Unity's returns the position after the
		/// user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.DoLabel(text, null, null); }
		public static void Label(string text, GUIStyle style) { GUI.DoLabel(text, null, style); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUI.DoLabel(null, image, null); }
		public static void Label(Texture image, GUIStyle style) { GUI.DoLabel(null, image, style); }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text, null, null); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoButton(text, null, style); }
		public static bool Button(Texture image, GUIStyle style) { return GUI.DoButton(null, image, style); }

		public static float HorizontalSlider(float value, float leftValue, float rightValue) { return GUI.DoSlider(value); }

		// Takes the host's queued typing, if any.
		public static string TextField(string text)
		{
			text = GUIHost.Typed() ?? text;
			GUIHost.Record("TextField " + GUIHost.Q(text), text);
			return text;
		}

		/// <summary>
		/// Every layout option here ignores its argument and gives an empty option; Unity's carries
		/// the size it was given.
		/// </summary>
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
	}
}
