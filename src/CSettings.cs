/*
 * Reads StreamingAssets/settings.json through LitJson into the static Data. Every path through
 * Init leaves Data non-null with a non-null permissions array.
 */
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The app's settings data, shipped as StreamingAssets/settings.json.
/// </summary>
public static class CSettings
{
	public const string FILE_NAME = "settings.json";

	public class JSettings
	{
		public string[] permissions = new string[0];
	}

	public static JSettings Data = new JSettings();

	public static void Init()
	{
		// Data is reset first, so a missing file or one that fails to parse leaves the defaults,
		// which means an empty permissions list.
		Data = new JSettings();
		string path = Application.streamingAssetsPath + "/" + FILE_NAME;
		if (!File.Exists(path))
		{
			Debug.LogWarning("Settings not found: " + path);
			return;
		}
		try
		{
			Data = JsonMapper.ToObject<JSettings>(File.ReadAllText(path)) ?? new JSettings();
			if (Data.permissions == null) Data.permissions = new string[0];
		}
		catch (System.Exception ex)
		{
			CTools.LogException(ex);
		}
	}
}
