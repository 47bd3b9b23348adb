// Stand-in for the Unity engine: the host's side (not Unity API): the world, settings, scenes, input queue, Instantiate/Destroy and Describe.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Each frame here moves time on by exactly this step, while Unity's Time.deltaTime follows
		/// the real length of each frame.
		/// </summary>
		public const float FrameStep = 1f / 30f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Queue<KeyCode> pendingInput = new Queue<KeyCode>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly object logLock = new object();
		internal static int offScene;
		internal static double now;
		internal static System.Random rng = new System.Random(Seed);
		const int Seed = 12345;

		// Settings (environment variables, read at Reset and first use).
		internal static string DataDir;
		internal static RuntimePlatform Platform;
		internal static bool Online;
		internal static int Webcams, ScreenW, ScreenH;

		static Engine() => LoadSettings();

		public static float Time => (float)now;
		public static int FrameCount { get; private set; }
		public static GameObject PointerObject { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static List<string> OpenedUrls { get; } = new List<string>();
		// Every line written to the console since Reset.
		public static List<string> Log { get; } = new List<string>();
		public static string LoadedScene { get; private set; }
		// The scene's root objects, active or not.
		public static GameObject[] Roots => objects.Where(g => !g.m_Destroyed && (object)g.transform.m_Parent == null).ToArray();

		static void LoadSettings()
		{
			string E(string n) => Environment.GetEnvironmentVariable(n);
			DataDir = string.IsNullOrEmpty(E("ELAB_DATA_DIR")) ? Path.Combine(AppContext.BaseDirectory, "PersistentData") : Path.GetFullPath(E("ELAB_DATA_DIR"));
			Directory.CreateDirectory(DataDir);
			RuntimePlatform p;
			Platform = Enum.TryParse(E("ELAB_PLATFORM"), out p) ? p : RuntimePlatform.WindowsPlayer;
			Online = E("ELAB_ONLINE") != "0";
			int n;
			Webcams = int.TryParse(E("ELAB_WEBCAMS"), out n) ? n : 0;
			string[] s = (E("ELAB_SCREEN") ?? "").Split('x', 'X');
			int w = 0, h = 0;
			if (!(s.Length == 2 && int.TryParse(s[0], out w) && int.TryParse(s[1], out h))) { w = 1024; h = 768; }
			ScreenW = w;
			ScreenH = h;
		}

		// Empties the world (no messages are sent), time and frame 0, input and GUI records; re-reads settings and PlayerPrefs.
		// Registered scene builders are kept.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
			pendingInput.Clear(); keysDown.Clear(); keysUp.Clear();
			PointerObject = lastPointed = pressedOn = null;
			FrameCount = 0; now = 0; offScene = 0;
			QuitRequested = quitSent = false;
			OpenedUrls.Clear(); Log.Clear();
			LoadedScene = null;
			rng = new System.Random(Seed);
			QualitySettings.s_Level = 3;
			Screen.showCursor = true;
			LoadSettings();
			PlayerPrefs.Reload();
			Resources.ClearCache();
			GUIHost.Reset();
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		internal static bool HasScene(string name) => name != null && scenes.ContainsKey(name);
		// Destroys the objects not kept by DontDestroyOnLoad, then runs the scene's builder.
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene registered as " + name);
			foreach (GameObject go in Roots) if (!go.m_Keep) DestroyNow(go);
			LoadedScene = name;
			Write("SCENE: " + name);
			build();
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameStep - 1e-3));

		public static void QueueKey(KeyCode key) => pendingInput.Enqueue(key);
		// The next frames: mouse button 0 down (OnMouseDown to the pointed object), then up (OnMouseUpAsButton).
		public static void Tap() => pendingInput.Enqueue(KeyCode.Mouse0);
		// The pointer moves over go (null: over nothing); OnMouseExit/OnMouseEnter go out in the next frame.
		public static void PointAt(GameObject go) => PointerObject = go;

		internal static Vector3 MousePosition
		{
			get
			{
				GameObject p = PointerObject;
				if (!p) return new Vector3(ScreenW / 2f, ScreenH / 2f, 0);
				Vector3 w = p.transform.position;
				return new Vector3(ScreenW / 2f + w.x * 50f, ScreenH / 2f + w.y * 50f, 0);
			}
		}

		internal static void Write(string line)
		{
			lock (logLock)
			{
				Log.Add(line);
				Console.WriteLine(line);
			}
		}

		// Builds objects outside the scene (a prefab): no messages until Object.Instantiate copies it into the scene.
		public static GameObject Prefab(Func<GameObject> build)
		{
			offScene++;
			try { return build(); }
			finally { offScene--; }
		}

		internal static void Created(GameObject go)
		{
			if (offScene > 0) return;
			go.m_InScene = true;
			objects.Add(go);
		}

		internal static void AddedBehaviour(MonoBehaviour mb)
		{
			if (!mb.m_GO.m_InScene) return;
			behaviours.Add(mb);
			Refresh(mb);
		}

		// Including inactive objects: "Name", "A/B" (B under A) or "/Root/Child".
		public static GameObject Find(string path) => FindPath(path, false);

		internal static GameObject FindPath(string path, bool activeOnly)
		{
			if (string.IsNullOrEmpty(path)) return null;
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in objects)
			{
				if (go.m_Destroyed || go.name != parts[parts.Length - 1] || (activeOnly && !go.activeInHierarchy)) continue;
				Transform t = go.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = (object)t != null && t.m_GO.name == parts[i];
				}
				if (ok && (!rooted || (object)t.m_Parent == null)) return go;
			}
			return null;
		}

		/// <summary>
		/// Unity's Camera.main gives the first enabled camera tagged MainCamera; this stub also
		/// falls back to an enabled camera named "Main Camera", which Unity does not do.
		/// </summary>
		internal static Camera MainCamera()
		{
			Camera byName = null;
			foreach (GameObject go in objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				Camera c = go.GetComponent<Camera>();
				if (c == null || !c.enabled) continue;
				if (go.tag == "MainCamera") return c;
				if (byName == null && go.name == "Main Camera") byName = c;
			}
			return byName;
		}

		// ---- Destroy ----

		internal static void DestroyLater(Object o, float t) => doomed.Add(new KeyValuePair<Object, double>(o, now + Math.Max(0f, t)));

		static void Destroys()
		{
			List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= now + 1e-6);
			doomed.RemoveAll(d => d.Value <= now + 1e-6);
			foreach (var d in due) if (d.Key) DestroyNow(d.Key);
		}

		internal static void DestroyNow(Object o)
		{
			if (o is GameObject go)
			{
				Transform p = go.transform.m_Parent;
				Kill(go);
				if ((object)p != null) p.m_Children.Remove(go.transform);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c)
			{
				KillComponent(c);
				c.m_GO.m_Components.Remove(c);
			}
			else o.m_Destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) KillComponent(c);
			foreach (Transform ch in go.transform.m_Children.ToArray()) Kill(ch.m_GO);
			go.m_Destroyed = true;
			objects.Remove(go);
		}

		static void KillComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_On) { mb.m_On = false; Message(mb, "OnDisable"); }
				if (mb.m_Awoken) Message(mb, "OnDestroy");
				behaviours.Remove(mb);
				StopRoutines(mb);
				invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));
			}
			c.m_Destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = original.RawClone();
				copy.name = original.name + "(Clone)";
				copy.OnCloned(null);
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).m_GO;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(src, map, made);
			root.name = src.name + "(Clone)";
			root.transform.m_Pos = src.transform.position;
			root.transform.m_Rot = src.transform.rotation;
			foreach (Object k in map.Values.ToArray()) if (k is Component c && !(k is Transform)) c.OnCloned(map);
			foreach (GameObject g in made)
			{
				g.m_InScene = true;
				objects.Add(g);
				foreach (Component c in g.m_Components) if (c is MonoBehaviour mb) behaviours.Add(mb);
			}
			foreach (GameObject g in made)
				foreach (Component c in g.m_Components)
					if (c is Animation a && a.playAutomatically && a.clip != null && g.activeInHierarchy) a.Play();
			RefreshTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = Prefab(() => new GameObject(src.name));
			map[src] = go;
			made.Add(go);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			Transform st = src.transform, t = go.transform;
			t.m_Pos = st.m_Pos; t.m_Rot = st.m_Rot; t.m_Scale = st.m_Scale;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component k = (Component)c.RawClone();
				k.m_GO = go;
				go.m_Components.Add(k);
				map[c] = k;
			}
			foreach (Transform ch in st.m_Children)
			{
				if (ch.m_Destroyed) continue;
				Transform kt = CloneTree(ch.m_GO, map, made).transform;
				kt.m_Parent = t;
				t.m_Children.Add(kt);
			}
			return go;
		}

		// Fields of a copied script that point into the copied tree point at the copies (as Unity does); lists and arrays are copied.
		internal static void Remap(MonoBehaviour mb, Dictionary<Object, Object> map)
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(mb);
					Object n;
					if (v is Object uo) { if (map.TryGetValue(uo, out n)) f.SetValue(mb, n); }
					else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
					{
						Array a = (Array)arr.Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out n)) a.SetValue(n, i);
						f.SetValue(mb, a);
					}
					else if (v is System.Collections.IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
					{
						System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(v.GetType());
						foreach (object e in list) l.Add(e is Object eo && map.TryGetValue(eo, out n) ? n : e);
						f.SetValue(mb, l);
					}
				}
		}

		// ---- Describe ----

		// The subtree, one object a line (indented): name [active|inactive] pos=local scale=local parent=name, then "  - Type: state" lines.
		public static string Describe(GameObject go)
		{
			if (ReferenceEquals(go, null)) return "(null)\n";
			StringBuilder sb = new StringBuilder();
			Describe(go, "", sb);
			return sb.ToString();
		}

		static void Describe(GameObject go, string ind, StringBuilder sb)
		{
			Transform t = go.transform;
			sb.Append(ind).Append(go.name).Append(go.m_Destroyed ? " [destroyed]" : go.m_ActiveSelf ? " [active]" : " [inactive]");
			sb.Append(" pos=").Append(V(t.m_Pos)).Append(" scale=").Append(V(t.m_Scale));
			sb.Append(" parent=").Append((object)t.m_Parent != null ? t.m_Parent.m_GO.name : "-").Append('\n');
			foreach (Component c in go.m_Components)
			{
				string d = c.Describe();
				if (d != null) sb.Append(ind).Append("  - ").Append(c.GetType().Name).Append(": ").Append(d).Append('\n');
			}
			foreach (Transform ch in t.m_Children) Describe(ch.m_GO, ind + "  ", sb);
		}

		internal static string F(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
		internal static string V(Vector3 v) => "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")";
		internal static string C(Color c) => "(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a) + ")";
	}
}
