// Stand-in for the Unity engine: Application, Screen, SystemInfo, PlayerPrefs, QualitySettings, Handheld, Debug, LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static string persistentDataPath => Engine.DataDir;
		public static string temporaryCachePath => Directory.CreateDirectory(Engine.DataDir + "/Cache").FullName;
		public static RuntimePlatform platform => Engine.Platform;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static string loadedLevelName => Engine.LoadedScene;
		public static NetworkReachability internetReachability => Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

		public static void OpenURL(string url)
		{
			// The address is only logged and recorded, unlike Unity, which opens it in the system
			// browser.
			Engine.Write("OPENURL: " + url);
			Engine.OpenedUrls.Add(url);
		}
		// The host ends; OnApplicationQuit is sent at the end of the frame.
		public static void Quit()
		{
			Engine.Write("QUIT");
			Engine.QuitRequested = true;
		}
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			if (!Engine.HasScene(levelName))
			{
				Debug.LogError("Level '" + levelName + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation { m_Level = levelName };
			Engine.loads.Add(op);
			return op;
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.HasScene(levelName);
		public static void CaptureScreenshot(string filename)
		{
			// Always writes the same blank 1x1 PNG, unlike Unity, which writes the rendered frame.
			File.WriteAllBytes(Path.GetFullPath(filename), Texture2D.BlankPng);
			Engine.Write("SCREENSHOT: " + filename);
		}
	}

	// Scene loading: progress goes to 0.9 over three frames, then the scene is built once activation is allowed.
	public class AsyncOperation : CustomYieldInstruction
	{
		internal string m_Level;
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public override bool keepWaiting => !isDone;

		internal void Tick()
		{
			if (progress < 0.9f) progress = Math.Min(0.9f, (float)Math.Round(progress + 0.3f, 2));
			else if (allowSceneActivation)
			{
				Engine.loads.Remove(this);
				Engine.LoadScene(m_Level);
				progress = 1f;
				isDone = true;
			}
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width => Engine.ScreenW;
		public static int height => Engine.ScreenH;
		public static bool showCursor { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum NPOTSupport { None, Restricted, Full }

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static DeviceType deviceType => Application.isMobilePlatform ? DeviceType.Handheld : DeviceType.Desktop;
		// One device per persistent data folder: a fresh data folder is a fresh install on another device.
		public static string deviceUniqueIdentifier => Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Application.persistentDataPath))).ToLowerInvariant();
		/// <summary>
		/// The graphics and capability values from here down are fixed in this stub, unlike Unity,
		/// which queries the device.
		/// </summary>
		public static int graphicsDeviceID => 0;
		public static string graphicsDeviceName => "Stand-in Renderer";
		public static string graphicsDeviceVendor => "Stand-in";
		public static int graphicsDeviceVendorID => 0;
		public static string graphicsDeviceVersion => "Stand-in 1.0";
		public static int graphicsMemorySize => 256;
		public static int graphicsPixelFillrate => -1;
		public static int graphicsShaderLevel => 30;
		public static int maxTextureSize => 4096;
		public static NPOTSupport npotSupport => NPOTSupport.Full;
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
		public static int supportedRenderTargetCount => 1;
		public static bool supports3DTextures => true;
		public static bool supportsAccelerometer => false;
		public static bool supportsComputeShaders => false;
		public static bool supportsGyroscope => false;
		public static bool supportsImageEffects => true;
		public static bool supportsInstancing => false;
		public static bool supportsLocationService => false;
		public static bool supportsRenderTextures => true;
		public static bool supportsShadows => true;
		public static int supportsStencil => 1;
		public static bool supportsVertexPrograms => true;
		public static bool supportsVibration => false;
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt, one "key<TAB>type:value" a line (URL-escaped), written on each change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Data;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> Data
		{
			get
			{
				if (s_Data != null) return s_Data;
				s_Data = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string[] kv in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(kv => kv.Length == 2))
						s_Data[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
				return s_Data;
			}
		}
		internal static void Reload() => s_Data = null;
		static string Get(string key, char type)
		{
			string v;
			return Data.TryGetValue(key, out v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
		}
		static void Put(string key, string value) { Data[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v != null ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void SetInt(string key, int value) => Put(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Put(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Put(key, "s:" + value);
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Data.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class QualitySettings
	{
		internal static int s_Level = 3;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => s_Level;
		public static void SetQualityLevel(int index) => s_Level = Mathf.Clamp(index, 0, 5);
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => SetQualityLevel(index);
	}

	public static class Handheld
	{
		/// <summary>
		/// Both calls only log a line, unlike Unity, which shows or hides the platform's spinner on
		/// handhelds.
		/// </summary>
		public static void StartActivityIndicator() => Engine.Write("ACTIVITY: start");
		public static void StopActivityIndicator() => Engine.Write("ACTIVITY: stop");
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Write("LOG: " + Text(message));
		/// <summary>
		/// The context object is ignored here, unlike Unity, where it links the console entry to
		/// that object.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Engine.Write("WARNING: " + Text(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Engine.Write("ERROR: " + Text(message));
		public static void LogError(object message, Object context) => LogError(message);
		// "EXCEPTION: Type: message (at Class.Method)", the place being the first frame outside System and the engine.
		public static void LogException(Exception exception)
		{
			Engine.Write("EXCEPTION: " + exception.GetType().Name + ": " + exception.Message + Where(exception));
		}
		public static void LogException(Exception exception, Object context) => LogException(exception);

		static string Text(object m) => m == null ? "Null" : m is Object o && !o ? "null" : m.ToString();
		static string Where(Exception e)
		{
			foreach (var f in new System.Diagnostics.StackTrace(e, false).GetFrames())
			{
				var m = f.GetMethod();
				Type t = m?.DeclaringType;
				string n = m?.Name ?? "";
				if (t != null && t.Name.StartsWith("<") && t.DeclaringType != null)
				{
					if (!t.Name.StartsWith("<>")) n = t.Name.Substring(1, t.Name.IndexOf('>') - 1);
					t = t.DeclaringType;
				}
				string ns = t?.Namespace ?? "";
				if (t == null || ns.StartsWith("System") || ns.StartsWith("UnityEngine") || ns.StartsWith("Microsoft")) continue;
				if (n.StartsWith("<") && n.IndexOf('>') > 1) n = n.Substring(1, n.IndexOf('>') - 1);
				return " (at " + t.Name + "." + n + ")";
			}
			return "";
		}
	}

	public static class LayerMask
	{
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		/// <summary>
		/// Only the built-in layers are known, so the names of the project's own layers give -1.
		/// Unity reads those names from the project's layer settings.
		/// </summary>
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
	}
}
