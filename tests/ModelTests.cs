/*
 * Opens the teeth model in the app scene and checks what it shows, plays, caches and releases.
 * Click starts the scene, runs StartUI, waits twelve seconds and sends OnModelClick, optionally
 * after swapping the asset id; Trace then samples the watched objects every frame and gives a
 * timeline relative to the first change. Other tests cover a missing asset, a scene-placed object
 * manager, the stereo load and experiment objects built directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class ModelTests : World
{
	const string Teeth = "/HOLDER/Arrangement_and_Types_of_Teeth", Text = "/MarkerObject/Holder/text_object",
		Video = "/HOLDER/video_object", Brush = "/HOLDER/Toothbrush", Panels = "/PanelsCanvas", Sound = "/__AudioManager";

	void Click(string assetId = null)
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12");
		// Set between the home screen and the click, so the click asks the back end for this id.
		if (assetId != null) CElabController.Instance.ASSET_ID = assetId;
		Run("send /GUIController OnModelClick");
	}

	// Runs frame by frame and gives each change of the watched objects and of the one-shot sound, timed from the first.
	static string Trace(float seconds)
	{
		string[] watched = { Teeth, Text, Video, Brush, Panels, Sound };
		Dictionary<string, string> last = new Dictionary<string, string>();
		StringBuilder sb = new StringBuilder();
		float t0 = -1;
		// Runs seconds times 30 frames, e.g. 240 for Trace(8), sampling every watched object once
		// after each frame.
		for (int f = 0; f < seconds * 30; f++)
		{
			Engine.Frames(1);
			foreach (string p in watched)
			{
				GameObject go = Find(p);
				// A missing object counts as off; for the audio manager the state is the last clip
				// played, so each new one-shot sound shows up as a change.
				string now = go == null ? "off" : p == Sound ? go.GetComponent<AudioSource>().lastPlayed : go.activeSelf ? "on" : "off";
				string was;
				// On first sight objects are compared against off and the sound against null, so
				// an object already on, or a clip already played, is reported in the first frame.
				if (!last.TryGetValue(p, out was)) was = p == Sound ? null : "off";
				last[p] = now;
				if (now == was) continue;
				// Time zero is the first change seen, so the first line always starts at 0 and
				// later ones are rounded to tenths after it.
				if (t0 < 0) t0 = Time.time;
				sb.Append(Math.Round(Time.time - t0, 1).ToString(System.Globalization.CultureInfo.InvariantCulture)).Append(' ')
					.Append(p == Sound ? now : p.Substring(p.LastIndexOf('/') + 1) + " " + now).Append('\n');
			}
		}
		return sb.ToString();
	}

	static AudioSource CamAudio { get { return Find("/Main Camera").GetComponent<AudioSource>(); } }
	static MovieTexture Movie { get { return (MovieTexture)GUIController.ProjectAssetBundle.Load("teeth_video", typeof(MovieTexture)); } }
	static bool Active(string path) { return Find(path).activeSelf; }

	[Fact]
	public void OpensTheModelAndPlaysItsOrdersInTurn()
	{
		Click();
		// Model and intro sound at 0, title and its sound at 1 second, video at 1.5, panels at
		// 3.5; a missing, extra or reordered step changes the string.
		Assert.Equal("0 Arrangement_and_Types_of_Teeth on\n0 teeth_intro\n1 text_object on\n1 teeth_title\n"
			+ "1.5 video_object on\n1.5 teeth_video_intro\n3.5 PanelsCanvas on\n", Trace(8));
		// The cache folder is named by the lowercase hex MD5 of the package URL and must hold all
		// four package files.
		string md5 = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("http://api.elab.example/content/Arrangement_and_Types_of_Teeth.zip"))).ToLowerInvariant();
		foreach (string ext in new[] { ".tub", ".unity3d", ".json", "-test.dat" })
			Assert.True(File.Exists(Path.Combine(DataDir, "ELAB", md5, "Arrangement_and_Types_of_Teeth" + ext)));
		string parts = Run("show " + Teeth);
		foreach (string part in new[] { "incisor", "canine", "premolar", "molar" })
			Assert.Contains(part + " [active]", parts);
		Assert.False(Active(Brush));
		Assert.False(Active("/MsgBoxCanvas"));
		Assert.False(GUIController.InteractivityLocked);
		Assert.True(Movie.isPlaying);
		Assert.Equal("teeth_video", CamAudio.lastPlayed);
		Assert.Contains("lastPlayed=teeth_ambient isPlaying=True", Run("show " + Sound));
		foreach (string bad in new[] { "ERROR", "EXCEPTION", "FAILED" })
			Assert.DoesNotContain(bad, Log);
	}

	[Fact]
	public void NavigatesBetweenStepsReleasingWhatTheNextDoesNotShow()
	{
		Click();
		Trace(6);
		Run("send /GUIController NavigateUp");
		Assert.Equal(1, GUIController.Instance.mCurrentStep);
		Assert.True(Active(Teeth));
		Assert.False(Active(Text));
		Assert.False(Active(Video));
		Assert.False(Active(Brush));
		Assert.Contains("teeth_types", Run("show " + Sound));
		Assert.DoesNotContain("isPlaying=True clip=teeth_ambient", Run("show " + Sound));
		Run("wait 0.6");
		Assert.Contains("Toothbrush [active] pos=(-1.5,0,0)", Run("show " + Brush));
		Assert.Contains("lastPlayed=twistAnim_01", Run("show " + Brush));
		Assert.Contains("Main Camera [active] pos=(0,0.5,-8)", Run("show /Main Camera"));
		Run("send /GUIController NavigateUp");
		Assert.Equal(1, GUIController.Instance.mCurrentStep);

		Run("send /GUIController NavigateDown");
		Assert.Equal(0, GUIController.Instance.mCurrentStep);
		Assert.True(Active(Teeth));
		Assert.False(Active(Brush));
		Assert.Contains("isPlaying=True clip=teeth_ambient", Run("show " + Sound));
		Run("wait 1.6");
		Assert.True(Active(Text) && Active(Video));
		Assert.True(CamAudio.isPlaying);
		Run("send /GUIController NavigateUp");
		Assert.False(CamAudio.isPlaying);
		Run("send /GUIController NavigateDown", "send /GUIController NavigateDown");
		Assert.Equal(0, GUIController.Instance.mCurrentStep);
	}

	[Fact]
	public void AnAssetTheBackEndLacksGivesItsErrorAndOpensNothing()
	{
		Click("No_Such_Asset");
		Run("wait 5");
		// Only the popup's title and message are fixed; the text after the last bar is not
		// checked.
		Assert.StartsWith("Error | Model not found: No_Such_Asset |", NativePopups.Open);
		Assert.Equal(0, Find("/HOLDER").transform.childCount);
		Assert.False(Active(Panels));
		// Nothing is cached under ELAB, so a lookup that fails downloads no package.
		Assert.Empty(Directory.GetDirectories(Path.Combine(DataDir, "ELAB")));
		Assert.DoesNotContain("preparing 3D object", Log);
	}

	[Fact]
	public void AnObjectManagerPlacedInTheSceneKeepsTheModelsObjects()
	{
		Start("AppScene");
		// Added before the first frame, after which the model is opened the usual way; the check
		// is only that it still appears and nothing throws.
		new GameObject("ObjectManager").AddComponent<CObjectManager>();
		Run("frames 10", "send /GUIController StartUI", "wait 12", "send /GUIController OnModelClick", "wait 8");
		Assert.True(Active(Teeth));
		Assert.DoesNotContain("EXCEPTION", Log);
	}

	[Fact]
	public void TheStereoLoadOpensTheModelsPackage()
	{
		Click();
		Run("wait 8", "send /GUIController LoadInSBS Arrangement_and_Types_of_Teeth", "wait 8");
		Assert.Equal(GUIController.EnumSelectionMode.SBSMode, GUIController.Instance.selectedMode);
		Assert.True(Active(Teeth));
		Assert.DoesNotContain("ERROR", Log);
	}

	[Fact]
	public void AnExperimentAddsEveryStepAndItsOnlyStepAgainAfterRelease()
	{
		Click();
		Run("wait 8");
		_JStep brush = new _JStep { stepPrefabs = new[] { "Toothbrush" } };
		CObject two = new CObject("Toothbrush", 90, new _JExperiment { experimentTitle = "two", steps = new[] { brush, brush } }, EnumObjectType.EXPERIMENT);
		// Each NextStep adds one step's prefab under the object and returns false once none is
		// left, so two steps give two children.
		Assert.True(two.NextStep());
		Assert.False(two.NextStep());
		Assert.Equal(2, two.gameObject.transform.childCount);

		CObject one = new CObject("Toothbrush", 91, new _JExperiment { experimentTitle = "one", steps = new[] { brush } }, EnumObjectType.EXPERIMENT);
		// Released, then a frame later instantiated again: its one step is added once more, giving
		// one child, not two.
		one.Release();
		Run("frames 1");
		one.InstantiateWithExperiment();
		Assert.True(one.gameObject.activeSelf);
		Assert.Equal(1, one.gameObject.transform.childCount);
	}
}
