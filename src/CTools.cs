/*
 * Gathers the static helpers the rest of the code calls directly. These cover GUI scaling to a
 * 1024x768 virtual screen, UTF-8 and MD5 conversions, camera and device lookups, and the
 * comma-list converters for Unity value types. It also holds the licence config file under the
 * persistent data path. The config methods are coroutines: each steps a Kootneethi iterator inside
 * itself and hands its result to a callback or to the file.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: virtual screen, conversions, paths, device checks, fastJSON converters, licence config file.
/// </summary>
public static class CTools
{
	private const float VIRTUAL_WIDTH = 1024f;
	private const float VIRTUAL_HEIGHT = 768f;
	private const string CONFIG_FILE = "config.dat";

	/// <summary>
	/// ActivityTweensEnabled is false until SetActivityTweensEnabled is called.
	/// </summary>
	public static bool ActivityTweensEnabled { get; private set; }

#region SCREEN
	public static float GetVirtualScreenWidth() { return VIRTUAL_WIDTH; }
	public static float GetVirtualScreenHeight() { return VIRTUAL_HEIGHT; }

	/// <summary>
	/// Sets GUI.matrix so that the 1024x768 virtual screen scales to the real one.
	/// </summary>
	public static void VirtualScreenScale()
	{
		// The axes are scaled separately, so the aspect ratio is not kept. On a 1920x1080 screen
		// the scale is (1.875, 1.40625, 1), and the virtual point (512, 384) is drawn at (960,
		// 540).
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / VIRTUAL_WIDTH, Screen.height / VIRTUAL_HEIGHT, 1f));
	}
#endregion

#region CONVERSIONS
	public static void LogException(Exception ex) { Debug.LogException(ex); }

	public static string ByteArrayToString(byte[] bytes)
	{
		// Null bytes give an empty string. StringToByteArray also treats null as "", so MD5(null)
		// equals MD5("").
		return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
	}

	public static byte[] StringToByteArray(string str)
	{
		return Encoding.UTF8.GetBytes(str ?? string.Empty);
	}

	public static string MD5(string str)
	{
		using (var md5 = System.Security.Cryptography.MD5.Create())
		{
			var sb = new StringBuilder();
			foreach (byte b in md5.ComputeHash(StringToByteArray(str)))
			{
				// "x2" writes two lowercase hex digits per byte, so the 16-byte hash becomes a
				// 32-character string.
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
	}
#endregion

#region DEVICE
	public static string GetBasePath() { return Application.persistentDataPath; }

	public static GameObject GetBaseObject(string path) { return GameObject.Find(path); }

	public static bool IsInternetConnected()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void SetActivityTweensEnabled(bool flag) { ActivityTweensEnabled = flag; }

	public static string GetUniqueId() { return SystemInfo.deviceUniqueIdentifier; }

	public static Camera GetMainCamera()
	{
		// Camera.main finds an enabled camera tagged MainCamera, which is how the scene's "Main
		// Camera" is tagged. The fallback searches by Constants.MAINCAM_NAME, and the result can
		// still be null.
		var cam = Camera.main;
		if (cam == null)
		{
			var go = GameObject.Find(Constants.MAINCAM_NAME);
			if (go != null) cam = go.GetComponent<Camera>();
		}
		return cam;
	}

	public static void FreezeDragOrbit(GameObject go, bool flag)
	{
		if (go == null) return;
		var orbit = go.GetComponent<TBDragOrbit>();
		// Nothing happens when the object is null or has no TBDragOrbit.
		if (orbit != null) orbit.Freeze(flag);
	}

	public static bool WebcamConnected() { return WebCamTexture.devices.Length > 0; }

	public static void SetQualitySetting(string name)
	{
		// The name must match an entry of QualitySettings.names exactly; an unknown name leaves
		// the current level unchanged and only logs a warning.
		int index = Array.IndexOf(QualitySettings.names, name);
		if (index < 0)
		{
			Debug.LogWarning("Quality level not found: " + name);
			return;
		}
		QualitySettings.SetQualityLevel(index);
		Debug.Log("Quality level: " + name);
	}
#endregion

#region FASTJSON CONVERTERS
	// Invariant-culture comma lists: Color "r,g,b,a", Vector2 "x,y", Vector3 "x,y,z", Quaternion "x,y,z,w".
	private static string Join(params float[] values)
	{
		var parts = new string[values.Length];
		// The invariant culture always writes "." as the decimal separator, so the "," between
		// values stays unambiguous on every locale.
		for (int i = 0; i < values.Length; i++) parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
		return string.Join(",", parts);
	}

	private static float[] Split(string str, int count)
	{
		var parts = str.Split(',');
		// A wrong count throws, for example "1,2" given for a Vector3; "1,0.5,0,1" read as a Color
		// gives r=1, g=0.5, b=0, a=1.
		if (parts.Length != count) throw new FormatException("Expected " + count + " values: " + str);
		var values = new float[count];
		for (int i = 0; i < count; i++) values[i] = float.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
		return values;
	}

	public static string ColorSerializer(object o) { var c = (Color)o; return Join(c.r, c.g, c.b, c.a); }
	public static object ColorDeserializer(string s) { var v = Split(s, 4); return new Color(v[0], v[1], v[2], v[3]); }
	public static string Vector2Serializer(object o) { var p = (Vector2)o; return Join(p.x, p.y); }
	public static object Vector2Deserializer(string s) { var v = Split(s, 2); return new Vector2(v[0], v[1]); }
	public static string Vector3Serializer(object o) { var p = (Vector3)o; return Join(p.x, p.y, p.z); }
	public static object Vector3Deserializer(string s) { var v = Split(s, 3); return new Vector3(v[0], v[1], v[2]); }
	public static string QuaternionSerializer(object o) { var q = (Quaternion)o; return Join(q.x, q.y, q.z, q.w); }
	/// <summary>
	/// The values are read in x, y, z, w order, the same order the Quaternion constructor takes and
	/// the serializer writes.
	/// </summary>
	public static object QuaternionDeserializer(string s) { var v = Split(s, 4); return new Quaternion(v[0], v[1], v[2], v[3]); }
#endregion

#region LICENCE CONFIG
	// The licence config is JSON (JLic) kept in <base path>/config.dat, encoded with Kootneethi.
	private static string ConfigPath() { return Path.Combine(GetBasePath(), CONFIG_FILE); }

	public static IEnumerator ConfigExists(Action<bool> callback)
	{
		// The check and the callback run one frame after the coroutine starts.
		yield return null;
		callback(File.Exists(ConfigPath()));
	}

	/// <summary>
	/// Gives "" when the file is missing or cannot be read or decoded.
	/// </summary>
	public static IEnumerator GetConfigContents(Action<string> callback)
	{
		byte[] raw = null;
		try
		{
			// An IOException is logged and leaves raw null, which makes the callback receive "".
			if (File.Exists(ConfigPath())) raw = File.ReadAllBytes(ConfigPath());
		}
		catch (IOException ex)
		{
			LogException(ex);
		}
		byte[] plain = null;
		if (raw != null)
		{
			// Iftah's iterator is stepped here and each value it yields is passed up, so its waits
			// happen inside the caller's coroutine. plain is set only by its callback and stays
			// null, giving "", if that callback never runs.
			var open = Kootneethi.Iftah(raw, (byte[] Value) => { plain = Value; });
			while (open.MoveNext()) yield return open.Current;
		}
		callback(ByteArrayToString(plain));
	}

	public static IEnumerator GenerateConfig(string json)
	{
		byte[] locked = null;
		var gaffal = Kootneethi.Gaffal(StringToByteArray(json), (byte[] Value) => { locked = Value; });
		while (gaffal.MoveNext()) yield return gaffal.Current;
		// The file is written only after Gaffal's iterator finishes. The base directory is created
		// first, and an existing config.dat is replaced.
		Directory.CreateDirectory(GetBasePath());
		File.WriteAllBytes(ConfigPath(), locked);
	}
#endregion
}
