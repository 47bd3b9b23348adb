/*
 * Covers screen-level features: capture and share, a surgical model swap and replay, the status
 * window, the sliding panels, background music, hover highlight, the mouse limit and a custom
 * pointer. Open waits for the model as in the tool tests; Flag reads a non-public bool field of a
 * component by reflection, State an Animator's current state and PanelsY the panels canvas's local
 * y.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ScreenJobsTests : World
{
	static GUIController Gui { get { return GUIController.Instance; } }

	void Open()
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12", "send /GUIController OnModelClick", "wait 15");
	}

	static bool Flag(string path, Type type, string name)
	{
		// A renamed field makes GetField return null and the test throw instead of failing an
		// assert.
		return (bool)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find(path).GetComponent(type));
	}

	static string State(string path) { return Find(path).GetComponent<Animator>().currentState; }
	static float PanelsY { get { return Find("/PanelsCanvas").transform.localPosition.y; } }

	[Fact]
	public void CaptureSavesThePictureWithTheWatermarkAndSharesItOnYes()
	{
		Open();
		Run("send /GUIController OnClick_ScreenCapture");
		// While capturing, the panels sit at -10000 and the watermark shows, so the picture holds
		// the watermark and no panels; a second later both are undone.
		Assert.Equal(-10000f, PanelsY);
		Assert.True(Find("/TitlesCanvas/WaterMark").activeSelf);
		Assert.Contains("PRELOADER: Saving to your Gallery | Please wait...", Log);
		// Substring(23) drops the 23-character prefix LOG: SCREENSHOT: saved with its trailing
		// space and leaves the file path.
		string saved = Engine.Log.Find(l => l.StartsWith("LOG: SCREENSHOT: saved ")).Substring(23);
		Assert.True(File.Exists(saved));
		Run("wait 1");
		Assert.Contains("POPUP: Share | Share this image with friends?", Log);
		Assert.False(Find("/TitlesCanvas/WaterMark").activeSelf);
		Assert.Equal(0f, PanelsY);
		// Answer 0 keeps the path and opens the share canvas; in the editor test answer 1 shares
		// nothing and leaves the path empty.
		Run("answer 0");
		Assert.Equal(saved, PostCaptureController.Instance.screenshotPath);
		Assert.True(Find("/ShareCanvas").activeSelf);
	}

	[Fact]
	public void CaptureInTheEditorUsesCaptureScreenshotAndNoThanksSharesNothing()
	{
		// In the editor the shot is written as Screenshot.png in the working directory with no
		// preloader message; the finally block deletes it.
		Setting("ELAB_PLATFORM", "WindowsEditor");
		Open();
		string path = Directory.GetCurrentDirectory() + "/Screenshot.png";
		try
		{
			Run("send /GUIController OnClick_ScreenCapture", "wait 1");
			Assert.True(File.Exists(path));
			Assert.DoesNotContain("PRELOADER: Saving", Log);
			Run("answer 1");
			Assert.False(Find("/ShareCanvas").activeSelf);
			Assert.Equal(string.Empty, PostCaptureController.Instance.screenshotPath);
		}
		finally { File.Delete(path); }
	}

	[Fact]
	public void ASurgicalModelReplacesTheModelAndReplayPlaysItFromTheStart()
	{
		Open();
		Run("send /GUIController OnClicked_SurgicalModel Molar_Extraction", "wait 2");
		Transform holder = Find("/HOLDER").transform;
		Assert.Equal(1, holder.childCount);
		GameObject model = holder.GetChild(0).gameObject;
		Assert.Equal("Molar_Extraction(Clone)", model.name);
		Assert.True(Find("/PanelsCanvas/Replay").activeSelf);
		Assert.False(Find("/PanelsCanvas/Quiz").activeSelf);
		Assert.False(Find("/MsgBoxCanvas").activeSelf);
		// The surgical model replaces the model with no current project, and the quiz button is
		// hidden.
		Assert.Null(ProjectManager.CurrentProject);
		// Counting Loading model... messages around a second request shows the same model is kept,
		// not loaded again.
		int loads = Engine.Log.FindAll(l => l == "LOG: MSGBOX: Loading model...").Count;
		Run("send /GUIController OnClicked_SurgicalModel Molar_Extraction", "wait 2");
		Assert.Equal(loads, Engine.Log.FindAll(l => l == "LOG: MSGBOX: Loading model...").Count);
		Assert.Same(model, holder.GetChild(0).gameObject);
		Assert.False(model.animation.isPlaying);
		Run("send /GUIController OnClicked_Replay");
		Assert.True(model.animation.isPlaying);
		Run("wait 0.5", "send /GUIController OnClicked_Replay", "wait 0.7");
		Assert.True(model.animation.isPlaying);	// started again, not carried on
	}

	[Fact]
	public void TheStatusWindowTimesURLsNumbersRepeatsAndTotals()
	{
		Start("AppScene");
		// SetStatus opens a line and Done closes it; Done with a start time reports the seconds
		// since then, and repeats of one URL are counted.
		CStatusManager.SetStatus("Loading a...");
		CStatusManager.Done();
		CStatusManager.SetStatus("u");
		CStatusManager.Done("u", DateTime.Now.AddSeconds(-2));
		CStatusManager.SetStatus("u");
		CStatusManager.Done("u", DateTime.Now.AddSeconds(-1));
		CStatusManager.SetStatus("u");
		CStatusManager.Done("u", DateTime.Now.AddSeconds(-1));
		CStatusManager.DumpURLDictionary();
		CStatusManager.Show();
		string screen = Run("frames 1", "screen");
		Assert.Contains("Window id=" + IDS.WND_STATUS, screen);
		// The totals add the three timed u calls, 2 + 1 + 1 = 4 seconds over 3 URLs; the untimed
		// first line only reads Done!.
		foreach (string line in new[] { "Loading a...Done!", "u...Done (2)", "u(1) - 1", "u(2) - 1", "TOTAL URLS : 3", "TOTAL TIME : 4 Seconds" })
			Assert.Contains("Label \"" + line, screen);	// seconds are timed on the real clock
		CStatusManager.Hide();
		Assert.DoesNotContain("Window id=", Run("frames 1", "screen"));
		CStatusManager.Show();
		Assert.DoesNotContain("TOTAL", Run("frames 1", "screen"));
	}

	[Fact]
	public void TheSidePanelsPlayTheirStatesAndFlipTheirFlagsAfterTheDelays()
	{
		Open();
		Run("send /PanelsCanvas/RightNavigator OnHide");
		Assert.Equal("RightPanelSlideOut", State("/PanelsCanvas/RightPanel"));
		Assert.Equal("RightNavigatorFadeIn", State("/PanelsCanvas/RightNavigator"));
		// isIn stays true while the panel slides and flips after the delay; 0.6 seconds is waited
		// to be past it.
		Assert.True(Flag("/PanelsCanvas/RightNavigator", typeof(RightPanelNavigator), "isIn"));
		Run("wait 0.6");
		Assert.False(Flag("/PanelsCanvas/RightNavigator", typeof(RightPanelNavigator), "isIn"));
		Run("send /PanelsCanvas/RightNavigator OnClick", "wait 0.6");
		Assert.Equal("RightPanelSlideIn", State("/PanelsCanvas/RightPanel"));
		Assert.True(Flag("/PanelsCanvas/RightNavigator", typeof(RightPanelNavigator), "isIn"));

		// The second quick click, during the slide up, is ignored; only after 0.6 seconds does a
		// click slide it down, and once that ends the Animator is disabled and isUp cleared.
		Run("send /PanelsCanvas/SizePanel OnClick_Size", "send /PanelsCanvas/SizePanel OnClick_Size");
		Assert.Equal("SizePanelSlideUp", State("/PanelsCanvas/SizePanel"));	// still going up
		Run("wait 0.6", "send /PanelsCanvas/SizePanel OnClick_Size");
		Assert.Equal("SizePanelSlideDown", State("/PanelsCanvas/SizePanel"));
		Run("wait 0.6");
		Assert.False(Find("/PanelsCanvas/SizePanel").GetComponent<Animator>().enabled);
		Assert.False(Flag("/PanelsCanvas/SizePanel", typeof(SizePanelNavigator), "isUp"));

		Run("send /SBSNavigator OnClick_Navigator", "wait 0.6");
		Assert.Equal("SBSPanelShow", State("/SBSNavigator/SBSPanel"));
		// Opening swaps the navigator image to sbs_down and shows the anaglyph depth canvas;
		// closing clears the override sprite and hides the canvas.
		Assert.Equal("sbs_down", Find("/SBSNavigator").GetComponent<UnityEngine.UI.Image>().overrideSprite.name);
		Assert.True(Find("/AnaglyphDepthCanvas").activeSelf);
		Run("send /SBSNavigator OnClick_Navigator", "wait 0.6");
		Assert.Equal("SBSPanelHide", State("/SBSNavigator/SBSPanel"));
		Assert.Null(Find("/SBSNavigator").GetComponent<UnityEngine.UI.Image>().overrideSprite);
		Assert.False(Find("/AnaglyphDepthCanvas").activeSelf);
	}

	[Fact]
	public void TheMusicPanelPlaysClearsKeepsOnOkAndForgetsOnCancel()
	{
		Start("AppScene");
		CBGMusicGUI music = Gui.bgmusicGUI;
		Run("send /GUIController OnClicked_BGMusic", "click Calm");
		AudioSource[] sources = Find("/__AudioManager").GetComponentsInChildren<AudioSource>();
		// Finds the source with the Calm clip among the audio manager's sources; every source's
		// volume is expected at 0.35.
		AudioSource calm = Array.Find(sources, s => s.clip != null && s.clip.name == "Calm");
		Assert.True(calm.isPlaying && calm.loop);
		Assert.All(sources, s => Assert.Equal(0.35f, s.volume));
		Run("click CLEAR CURRENT");
		Assert.False(calm.isPlaying);
		// OK keeps the selection without playing it, so PlaySelectedBGClip plays it later, while
		// Cancel forgets it and nothing plays.
		Run("click Calm", "click OK");
		Assert.False(calm.isPlaying);
		Assert.False(music._showUI);
		music.PlaySelectedBGClip();
		Assert.True(calm.isPlaying);
		music.StopSelectedBGClip();
		Assert.False(calm.isPlaying);
		Run("send /GUIController OnClicked_BGMusic", "click Cancel");
		music.PlaySelectedBGClip();
		Assert.False(calm.isPlaying);
	}

	[Fact]
	public void HoverDoublesThePartsColoursNotWhileDrawing()
	{
		Open();
		const string teeth = "/HOLDER/Arrangement_and_Types_of_Teeth/";
		GameObject part = Find(teeth + "incisor");
		CHighlight highlight = part.GetComponent<CHighlight>();
		Run("point " + teeth + "incisor");
		// Hover doubles a part's colour: grey 0.5 shows as 1 while pointed at and returns to 0.5
		// once the pointer moves on.
		Assert.Equal(new Color(1, 1, 1, 1), part.renderer.material.color);
		Run("point " + teeth + "canine");
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), part.renderer.material.color);
		Assert.Equal(1f, Find(teeth + "canine").renderer.material.color.r);
		// HighlightAlways(true) keeps the part lit after the pointer leaves; draw mode stops hover
		// highlighting.
		highlight.HighlightAlways(true);
		Run("point " + teeth + "incisor", "point " + teeth + "canine");
		Assert.Equal(1f, part.renderer.material.color.r);
		highlight.HighlightAlways(false);
		Run("send /GUIController OnClicked_RB_Draw", "point " + teeth + "incisor");
		Assert.Equal(0.5f, part.renderer.material.color.r);
	}

	[Fact]
	public void TheMouseLimitHidesTheCursorOutsideItsRectangle()
	{
		Start("AppScene");
		// With the 100 by 100 rectangle the cursor is hidden after a frame; a full-screen
		// rectangle or StopMouseLimit shows it again.
		CMouseLimit.Instance.LimitMouseMovement(new Vector2(0, 0), new Vector2(100, 100));
		Run("frames 1");
		Assert.False(Screen.showCursor);
		CMouseLimit.Instance.LimitMouseMovement(new Vector2(0, 0), new Vector2(Screen.width, Screen.height));
		Run("frames 1");
		Assert.True(Screen.showCursor);
		CMouseLimit.Instance.LimitMouseMovement(new Vector2(0, 0), new Vector2(100, 100));
		Run("frames 1");
		CMouseLimit.Instance.StopMouseLimit();
		Run("frames 1");
		Assert.True(Screen.showCursor);
	}

	[Fact]
	public void TheCustomPointerIsDrawnInsteadOfTheCursorUntilRestored()
	{
		Start("Tools");
		CMousePointer pointer = Find("/Tools").GetComponent<CMousePointer>();
		// The pointer texture is drawn each frame while the system cursor is hidden; restoring
		// removes the texture and shows the cursor.
		pointer.SetMousePointerTexture();
		Assert.Contains("DrawTexture tex=custom_pointer", Run("frames 1", "screen"));
		Assert.False(Screen.showCursor);
		pointer.RestoreMousePointer();
		Assert.DoesNotContain("DrawTexture", Run("frames 1", "screen"));
		Assert.True(Screen.showCursor);
	}
}
