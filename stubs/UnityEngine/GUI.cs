// Stand-in for Unity's IMGUI: GUI, immediate-mode controls that record themselves in GUIHost and answer its queued clicks.
namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_skin, s_default;
		public static GUISkin skin
		{
			get
			{
				if (s_skin != null) return s_skin;
				if (s_default == null) s_default = new GUISkin { name = "Default" };
				return s_default;
			}
			set { s_skin = value; }
		}
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		// Each OnGUI pass starts from the identity, as in Unity.
		internal static readonly Matrix4x4 Identity = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		public static Matrix4x4 matrix { get; set; } = Identity;

		internal static bool DoButton(string text, Texture image, GUIStyle style)
		{
			string sn = style != null ? style.name : "button";
			string tex = GUIHost.N(image) ?? (style != null ? GUIHost.N(style.normal.background) : null);
			bool hit = GUIHost.Hit(text, sn, tex);
			GUIHost.Record("Button " + GUIHost.Q(text) + " style=" + sn + (tex != null ? " tex=" + tex : ""), text, sn, tex);
			return hit;
		}

		internal static void DoLabel(string text, Texture image, GUIStyle style)
		{
			string sn = style != null ? style.name : "label", tex = GUIHost.N(image);
			GUIHost.Record("Label " + (image != null ? "tex=" + tex : GUIHost.Q(text)) + " style=" + sn, text, sn, tex);
		}

		/// <summary>
		/// Sliders never move here: the value given comes back unchanged, while Unity's slider
		/// returns the value the user dragged it to.
		/// </summary>
		internal static float DoSlider(float value)
		{
			GUIHost.Record("Slider value=" + GUIHost.F(value));
			return value;
		}

		public static void Box(Rect position, string text) { GUIHost.Record("Box " + GUIHost.Q(text), text); }

		public static bool Toggle(Rect position, bool value, string text)
		{
			if (GUIHost.Hit(text, "toggle")) value = !value;
			GUIHost.Record("Toggle " + GUIHost.Q(text) + " on=" + value, text, "toggle");
			return value;
		}

		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue) { return DoSlider(value); }

		// A click on one of the option texts selects it.
		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			for (int i = 0; i < texts.Length; i++)
				if (GUIHost.Hit(texts[i])) { selected = i; break; }
			GUIHost.Record("Toolbar sel=" + selected + " " + GUIHost.Q(string.Join("|", texts)), texts);
			return selected;
		}

		public static bool Button(Rect position, string text) { return DoButton(text, null, null); }
		public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(text, null, style); }
		public static void Label(Rect position, string text) { DoLabel(text, null, null); }
		public static void DrawTexture(Rect position, Texture image) { GUIHost.Record("DrawTexture tex=" + GUIHost.N(image), GUIHost.N(image)); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			GUIHost.Record("Window id=" + id + " " + GUIHost.Q(text), text);
			func(id);
			return clientRect;
		}

		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, text); }

		/// <summary>
		/// Empty here, so windows never move; in Unity this lets the user drag the window.
		/// </summary>
		public static void DragWindow() { }
	}
}
