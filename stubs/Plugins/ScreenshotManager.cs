// Stand-in for the ScreenshotManager gallery plug-in: saves a blank PNG under the persistent data folder.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
	public static event Action<string> ScreenshotFinishedSaving;

	// A blank 1x1 white PNG.
	static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

	public static IEnumerator Save(string fileName, string albumName, bool callback)
	{
		string dir = Path.Combine(Application.persistentDataPath, albumName);
		Directory.CreateDirectory(dir);
		int n = 1;
		while (File.Exists(Path.Combine(dir, fileName + "_" + n + ".png")))
			n++;
		string path = Path.Combine(dir, fileName + "_" + n + ".png");
		File.WriteAllBytes(path, blankPng);
		Debug.Log("SCREENSHOT: saved " + path);
		yield return null;
		if (callback && ScreenshotFinishedSaving != null)
			ScreenshotFinishedSaving(path);
	}
}
