/*
 * Tests the smaller tool components one at a time: the cake name text, GUI scaling to the screen,
 * the frame counter and system info dump, the drive space watcher, the encrypted version store,
 * the asset bundle loader and the controls help toggle. The last group checks the stored licence
 * config. WriteConfig and Lic plant a config, and Check runs the app's check against a cleared log
 * and reports whether the login dialog opened.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class ToolComponentsTests : World
{
	/// <summary>
	/// Receives the watcher's LowSpace message on its own GameObject and counts each delivery.
	/// </summary>
	public class Inbox : MonoBehaviour { public int Got; void LowSpace() { Got++; } }

	[Fact]
	public void CakeTextWritesTheNameOnTheCake()
	{
		Start("Tools");
		Run("frames 1", "type Alice", "click btn_ok");
		Assert.False(EditCakeText.Instance.allowEditText);
		FlyingTextObject text = Find("/cake_chocolate_01/Alice").GetComponent<FlyingTextObject>();
		// "Alice" gets size 0.18 and the longer "Alexandra" gets 0.12.
		Assert.Equal(0.18f, text.size);
		Assert.Equal("cake_text_01", text.material.name);
		Assert.Equal(new Vector3(0.105f, 1.38f, -0.687f), text.transform.localPosition);
		// After OK the root FlyingText object is gone; after cancel it is still there.
		Assert.Null(Find("/FlyingText"));

		Relaunch();
		Start("Tools");
		Run("frames 1", "type Alexandra", "click btn_ok", "frames 1");
		Assert.Equal(0.12f, Find("/cake_chocolate_01/Alexandra").GetComponent<FlyingTextObject>().size);

		Relaunch();
		Start("Tools");
		Run("frames 1", "type Bob", "click btn_cancel", "frames 1");
		Assert.False(EditCakeText.Instance.allowEditText);
		Assert.Null(Find("/cake_chocolate_01/Bob"));
		Assert.NotNull(Find("/FlyingText"));
	}

	[Fact]
	public void TheVirtualScreenScalesToTheScreen()
	{
		Setting("ELAB_SCREEN", "2048x384");
		Start("Tools");
		Run("frames 1");
		// A 2048x384 screen gives scales 2 and 0.5, which fit a 1024x768 virtual screen
		// (2048/1024, 384/768); depth stays 1.
		Assert.Equal(new[] { 2f, 0.5f, 1f }, new[] { GUI.matrix.m00, GUI.matrix.m11, GUI.matrix.m22 });
	}

	[Fact]
	public void FPSCounterAndSystemInfo()
	{
		Start("Tools");
		Assert.Contains("Label \"deviceName: " + SystemInfo.deviceName + "\"", Run("wait 1", "screen"));
		Assert.Equal("30 fps", Find("/Tools").guiText.text);
		string file = Application.dataPath + "/" + SystemInfo.deviceName + ".txt";
		try
		{
			// F10 writes the system info to a text file named after the device; the finally block
			// deletes it, so later runs start without it.
			Run("key F10", "wait 1");
			Assert.Contains("deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier, File.ReadAllText(file));
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void DriveWatcherSendsItsMessageOnceTheSpaceIsLow()
	{
		Start("Tools");
		Inbox inbox = new GameObject("Inbox").AddComponent<Inbox>();
		CVRWatcher watcher = CVRWatcher.Instance;
		// An unknown drive is refused. With a threshold of long.MaxValue, the free space on "/" is
		// always below it.
		Assert.False(watcher.BeginWatching("no-such-drive", inbox.gameObject, "LowSpace", long.MaxValue));
		Assert.True(watcher.BeginWatching("/", inbox.gameObject, "LowSpace", long.MaxValue));
		// No message at 9.5 seconds and one by 10.5, so the check runs about every ten seconds.
		// After sending once, the watcher stops and stays silent.
		Run("wait 9.5");
		Assert.Equal(0, inbox.Got);
		Run("wait 1");
		Assert.Equal(1, inbox.Got);
		Assert.False(watcher.IsWatching);
		Run("wait 20");
		Assert.Equal(1, inbox.Got);

		Engine.Log.Clear();
		// A threshold of 0 is never reached, so each check only logs the space, and 20.5 seconds
		// give two entries. Escape stops watching.
		watcher.BeginWatching("/", inbox.gameObject, "LowSpace", 0);
		Run("wait 20.5");
		// Splitting on the phrase and subtracting one counts how many times it occurs.
		Assert.Equal(2, Log.Split("Available Space").Length - 1);
		Run("key Escape", "wait 20");
		Assert.False(watcher.IsWatching);
		Assert.Equal(2, Log.Split("Available Space").Length - 1);
		Assert.Equal(1, inbox.Got);
	}

	[Fact]
	public void VersionInfoIsKeptEncrypted()
	{
		Start("AppScene");
		CVersionInfo info = new CVersionInfo();
		info.UpdateVersions("m1", new CVersions("1", "2", "3") { is_free = true }, true);
		Run("frames 3");
		string file = CTools.GetBasePath() + "/versioninfo.dat";
		// The saved file must not hold the field name in plain text.
		Assert.DoesNotContain("version_ar", File.ReadAllText(file));
		Assert.True(info.IsFreeModel("m1"));
		Assert.False(info.IsFreeModel("m2") || info.IsOffline("m2"));
		Assert.Null(info.GetVersions("m2"));
		info.SetOffline("m1", true);
		// m2 has no versions, and its offline flag is not written, so it still has no versions
		// after the reload.
		info.SetOffline("m2", true);
		GUIController.Instance.StartCoroutine(info.Save());
		Run("frames 3");

		CVersionInfo loaded = new CVersionInfo();
		GUIController.Instance.StartCoroutine(loaded.Load());
		Run("frames 3");
		Assert.True(loaded.IsOffline("m1") && loaded.IsFreeModel("m1"));
		Assert.Equal("3", loaded.GetVersions("m1").version_ar);
		Assert.Null(loaded.GetVersions("m2"));
	}

	[Fact]
	public void BundleLoaderInstantiatesTheMainAssetOnly()
	{
		Start("Tools");
		Run("click Load", "frames 2");
		Assert.NotNull(Find("/apple(Clone)"));	// the default bundle in the working folder

		Find("/Tools").GetComponent<CachingLoadingExample>().url = "file://" + Application.streamingAssetsPath + "/Arrangement_and_Types_of_Teeth/Arrangement_and_Types_of_Teeth.unity3d";
		Run("click Load", "frames 2");
		// Only the bundle's main asset is instantiated, not the other assets it holds.
		Assert.Null(Find("/Toothbrush(Clone)"));
		Run("point /Arrangement_and_Types_of_Teeth(Clone)/incisor");
		Assert.Equal(0.5f, Find("/Arrangement_and_Types_of_Teeth(Clone)/incisor").renderer.material.color.r);	// no model open

		UnityEngine.Object.DestroyImmediate(Find("/Arrangement_and_Types_of_Teeth(Clone)"));
		// A bundle that does not exist leaves nothing instantiated and logs no exception.
		Find("/Tools").GetComponent<CachingLoadingExample>().url = "file:///no/such/bundle.unity3d";
		Run("click Load", "frames 2");
		Assert.Null(Find("/Arrangement_and_Types_of_Teeth(Clone)"));
		Assert.DoesNotContain("EXCEPTION", Log);
	}

	[Fact]
	public void ControlsHelpTurnsOnAndOff()
	{
		Start("Tools");
		CLayout.SetControlsHelpState(false);
		Assert.False(Find("/GUI/Controls").activeSelf);
		CLayout.SetControlsHelpState(true);
		Assert.True(Find("/GUI/Controls").activeSelf);
		Assert.Equal(0, CLayout.GetWindowId(CLayout.WINDOWID.NONE));
	}

	static void WriteConfig(string json)
	{
		// Runs the config coroutine to its end synchronously, so the file is written when this
		// returns.
		IEnumerator e = CTools.GenerateConfig(json);
		while (e.MoveNext()) { }
	}

	static string Lic(int actDaysAgo, int dayspassed, string macid, string edate)
	{
		// Activation date actDaysAgo days back, in the yyyy-MM-dd form the config uses.
		return fastJSON.JSON.Instance.ToJSON(new JLic { username = "alice", actdate = DateTime.Now.AddDays(-actDaysAgo).ToString("yyyy-MM-dd"),
			dayspassed = dayspassed, product = "full", macid = macid, edate = edate });
	}

	// Runs the check on a fresh log; true when the login dialog came up.
	bool Check()
	{
		GameObject dialog = Find("/TitlesCanvas/LoginDialog");
		// Hides the dialog first, so one left open by an earlier check is not counted.
		dialog.SetActive(false);
		Engine.Log.Clear();
		Run("send /GUIController CheckConfig", "frames 3");
		return dialog.activeSelf;
	}

	[Fact]
	public void ConfigMissingEmptyOrForAnotherDeviceAsksToLogIn()
	{
		Start("AppScene");
		Run("frames 2");
		Assert.True(Check());
		WriteConfig("");
		Assert.True(Check());
		// A config for another device, even one that is current, still asks to log in without a
		// popup.
		WriteConfig(Lic(1, 0, "another-device", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd")));
		Assert.True(Check());
		Assert.DoesNotContain("POPUP", Log);
		// The config file is never stored as plain JSON.
		Assert.DoesNotContain("{", File.ReadAllText(CTools.GetBasePath() + "/config.dat"));
	}

	[Fact]
	public void ConfigExpiredIsRefused()
	{
		Start("AppScene");
		Run("frames 2");
		string later = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd");
		// Activated 400 days ago: the check refuses before it looks at the device, and the stored
		// dayspassed becomes 400.
		WriteConfig(Lic(400, 0, "another-device", later));
		Assert.False(Check());
		Assert.Contains("Your subscription expired. Please contact Gallarel 3D Support.", Log);
		string stored = null;
		IEnumerator read = CTools.GetConfigContents(s => stored = s);
		while (read.MoveNext()) { }
		Assert.Equal(400, fastJSON.JSON.Instance.ToObject<JLic>(stored).dayspassed);

		// Setting the clock back does not lower the days passed.
		WriteConfig(Lic(0, 400, "another-device", later));
		Assert.False(Check());
		Assert.Contains("Your subscription expired.", Log);

		// A matching device id, with or without the "ANDROID_" prefix, reaches the end date check;
		// a date of yesterday or an empty date opens the login dialog with a popup.
		WriteConfig(Lic(10, 0, "ANDROID_" + CTools.GetUniqueId(), DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
		Assert.True(Check());
		Assert.Contains("POPUP:  | Subscription expired for alice", Log);
		WriteConfig(Lic(10, 0, CTools.GetUniqueId(), ""));
		Assert.True(Check());
		Assert.Contains("POPUP:  | Subscription is expired for alice", Log);
	}
}
