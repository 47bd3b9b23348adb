// Stand-in for the Unity engine: assets (materials, textures, clips), Resources and AssetBundle with blank placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Never returns null here, even for an unknown name, unlike Unity, which returns null when
		/// no shader has that name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		public Material(Material source) { name = source.name; shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		internal Material() { }

		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		/// <summary>
		/// Always true in this stub, unlike Unity, which checks whether the material's shader
		/// declares the property.
		/// </summary>
		public bool HasProperty(string propertyName) => true;
	}

	public class Texture : Object
	{
		public int width { get; set; } = 64;
		public int height { get; set; } = 64;
	}

	public class Texture2D : Texture
	{
		// A valid 1x1 PNG (the blank image written by Application.CaptureScreenshot).
		internal static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// Reads the size of a PNG; other data leaves the size as it is.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			// Data that is not a PNG still returns true and leaves the size unchanged. Unity
			// decodes PNG and JPG pixels and returns false on data it cannot decode.
			if (data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return true;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class MovieTexture : Texture
	{
		public AudioClip audioClip { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
	}

	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices => Enumerable.Range(0, Engine.Webcams).Select(i => new WebCamDevice { name = "Camera " + i }).ToArray();
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		/// <summary>
		/// The rect and pivot are ignored here, unlike Unity, which cuts the sprite from that part
		/// of the texture around that pivot.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture != null ? texture.name : "" };
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text => new StreamReader(new MemoryStream(bytes), true).ReadToEnd();
	}

	// Blank placeholder assets, made by Resources and AssetBundle.
	static class Assets
	{
		internal static Type KindOfExtension(string ext)
		{
			switch (ext.ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": return typeof(Texture2D);
				case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
				case ".txt": case ".json": case ".bytes": case ".xml": case ".csv": return typeof(TextAsset);
				case ".mat": return typeof(Material);
				case ".anim": return typeof(AnimationClip);
				case ".mp4": case ".mov": case ".ogv": return typeof(MovieTexture);
				default: return typeof(GameObject);
			}
		}

		// A prefab (not in the scene): MeshRenderer with one material, Collider, and one such child per part,
		// "name[:Component...]", carrying the components named by their type name (the project's scripts).
		internal static GameObject Prefab(string name, IEnumerable<string> parts, bool withAnimation)
		{
			return Engine.Prefab(() =>
			{
				GameObject go = Part(name, Color.white);
				if (withAnimation) go.AddComponent<Animation>().clip = new AnimationClip { name = name };
				foreach (string p in parts)
				{
					string[] n = p.Split(':');
					GameObject part = Part(n[0].Trim(), Color.gray);
					part.transform.SetParent(go.transform, false);
					foreach (string c in n.Skip(1))
					{
						Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.Trim())).FirstOrDefault(x => x != null && typeof(Component).IsAssignableFrom(x));
						if (t == null) Debug.LogWarning("Prefab " + name + ": no component " + c);
						else part.AddComponent(t);
					}
				}
				return go;
			});
		}
		static GameObject Part(string name, Color color)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<MeshRenderer>().m_Mats = new[] { new Material { name = name, color = color } };
			go.AddComponent<Collider>();
			return go;
		}

		internal static Object Make(Type type, string name, string file)
		{
			if (type == typeof(Object)) type = KindOfExtension(Path.GetExtension(file ?? ""));
			if (typeof(Component).IsAssignableFrom(type)) return Prefab(name, new string[0], true).GetComponent(type);
			if (type == typeof(GameObject)) return Prefab(name, new string[0], true);
			if (type == typeof(TextAsset)) return new TextAsset { name = name, bytes = file != null ? File.ReadAllBytes(file) : new byte[0] };
			if (type == typeof(Texture) || type == typeof(Texture2D))
			{
				Texture2D t = new Texture2D { name = name };
				if (file != null) t.LoadImage(File.ReadAllBytes(file));
				return t;
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		internal static void ClearCache() => s_Cache.Clear();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		// A file Assets/Resources/<path>.* gives a blank asset of the asked type named after it; none gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object o;
			if (s_Cache.TryGetValue(key, out o) && o) return o;
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (Path.GetExtension(f) == ".meta" || Path.GetFileNameWithoutExtension(f) != name) continue;
				o = Assets.Make(systemTypeInstance, name, f);
				if (o == null || !systemTypeInstance.IsInstanceOfType(o)) continue;
				s_Cache[key] = o;
				return o;
			}
			return null;
		}
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string k in s_Cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) s_Cache.Remove(k);
		}
	}

	// The stand-in bundle is a plain text manifest: one asset a line, "Kind Name [part1[:Component...],part2,...]".
	public class AssetBundle : Object
	{
		readonly List<Object> m_Assets = new List<Object>();

		public Object mainAsset => m_Assets.Count > 0 ? m_Assets[0] : null;
		public Object Load(string name) => Load(name, typeof(Object));
		public Object Load(string name, Type type)
		{
			return m_Assets.FirstOrDefault(a => a && type.IsInstanceOfType(a) && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
		}
		public bool Contains(string name) => Load(name) != null;
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object a in m_Assets) if (a) Engine.DestroyNow(a);
			m_Destroyed = true;
		}

		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("AssetBundle.CreateFromFile: no file " + path); return null; }
			return Parse(File.ReadAllText(path), Path.GetFileNameWithoutExtension(path));
		}

		internal static AssetBundle Parse(string text, string bundleName)
		{
			AssetBundle b = new AssetBundle { name = bundleName };
			foreach (string raw in (text ?? "").Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (t.Length < 2) continue;
				string[] parts = string.Join("", t.Skip(2)).Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				Object o;
				switch (t[0])
				{
					case "GameObject": o = Assets.Prefab(t[1], parts.Select(p => p.Trim()), false); break;
					// A movie carries its sound as an AudioClip named after it.
					case "MovieTexture": o = new MovieTexture { name = t[1], audioClip = new AudioClip { name = t[1] } }; break;
					case "AudioClip": case "Texture2D": case "Material": case "AnimationClip":
						o = Assets.Make(typeof(Object).Assembly.GetType("UnityEngine." + t[0]), t[1], null); break;
					default: Debug.LogWarning("AssetBundle " + bundleName + ": unknown kind " + t[0]); continue;
				}
				b.m_Assets.Add(o);
			}
			if (b.m_Assets.Count > 0) return b;
			Debug.LogError("AssetBundle " + bundleName + " holds no assets (not a stand-in manifest)");
			return null;
		}
	}
}
