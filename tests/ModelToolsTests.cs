/*
 * Exercises the model tools on the opened teeth model. Open waits fifteen seconds after the click
 * so the model and panels are in place; Use sends a tool's button to the GUIController, then
 * points at a part under the model and taps, so the tap lands on that part with the tool already
 * chosen. Part, Clip and Alpha read a part's object, its animation's last clip and its material
 * alpha.
 */
using UnityEngine;
using Xunit;

public class ModelToolsTests : World
{
	const string Model = "/HOLDER/Arrangement_and_Types_of_Teeth";
	static GUIController Gui { get { return GUIController.Instance; } }
	static CMainController Main { get { return CMainController.Instance; } }

	void Open()
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12", "send /GUIController OnModelClick", "wait 15");
	}

	// The tool's button, then a tap on the part.
	void Use(string tool, string part)
	{
		Run("send /GUIController " + tool, "point " + Model + "/" + part, "tap");
	}

	static GameObject Part(string name) { return Find(Model + "/" + name); }
	static string Clip(string part) { return Part(part).GetComponent<Animation>().lastPlayed; }
	static float Alpha(string part) { return Part(part).renderer.material.color.a; }

	[Fact]
	public void PeelPlaysThePeelClipOnTheTappedPartAndUndoTheUndoClip()
	{
		Open();
		Use("OnClicked_BB_Peel", "incisor");
		Assert.Equal("peelAnimation03", Clip("incisor"));
		Assert.Equal("Touch and drag a part to peel it", Find("/PanelsCanvas/HelpPanel/HelpText").GetComponent<UnityEngine.UI.Text>().text);
		Run("wait 2", "tap");
		Assert.False(Part("incisor").animation.isPlaying);	// a peeled part is not peeled again
		Run("send /GUIController OnClicked_BB_Peel_undo");
		Assert.Equal("twistAnim_03", Clip("incisor"));
		Run("wait 2", "send /GUIController OnClicked_BB_Peel_undo");
		Assert.False(Part("incisor").animation.isPlaying);	// nothing left to undo
	}

	[Fact]
	public void TitlesPutUpThePartsTitleAndClearTitlesRemovesTheTappedOne()
	{
		Open();
		Use("OnClicked_BB_Titles", "canine");
		// The title object is named Title_ plus the part name and shows the name capitalised;
		// ClearTitles with a tap on the same part destroys it.
		Assert.Equal("Canine", Find("/TitlesCanvas/Title_canine").GetComponent<UnityEngine.UI.Text>().text);
		Use("OnClicked_BB_ClearTitles", "canine");
		Assert.Null(Find("/TitlesCanvas/Title_canine"));
	}

	[Fact]
	public void TitlesRefuseOnAnExplodedModelAndInAR()
	{
		// The webcam setting is made before Open; the later MarkerCheckHandler 1 then leads to the
		// AR-mode refusal.
		Setting("ELAB_WEBCAMS", "1");
		Open();
		Run("send /GUIController OnClicked_BB_Explode", "send /GUIController OnClicked_BB_Titles");
		Assert.Contains("MSGBOX: Titles will not work on exploded model.", Log);
		Assert.Equal(CMainController.ActionMode.ROTATE, Main.activeAction);
		Run("send /GUIController OnClicked_BB_Implode", "send /GUIController MarkerCheckHandler 1", "wait 1", "send /GUIController OnClicked_BB_Titles");
		Assert.Contains("MSGBOX: This feature is not available in AR mode!", Log);
		Assert.Equal(CMainController.ActionMode.ROTATE, Main.activeAction);
		// The refused titles toggle is left off rather than showing as selected.
		Assert.False(Gui.tglTitles.isOn);
	}

	[Fact]
	public void GlassyFadesTheTappedPartAndUndoMakesAllOpaque()
	{
		Open();
		Use("OnClicked_BB_Glassy", "canine");
		Run("point " + Model + "/molar", "tap");
		// Glassy sets each tapped part's alpha to 0.3, compared to three decimals, and leaves
		// untapped parts at 1.
		Assert.Equal(0.3f, Alpha("canine"), 3);
		Assert.Equal(0.3f, Alpha("molar"), 3);
		Assert.Equal(1f, Alpha("incisor"));
		// The first undo restores full opacity at once; the COpacity component is gone only after
		// a second undo and 2.5 seconds more.
		Run("send /GUIController OnClicked_BB_Glassy_undo");
		Assert.Equal(1f, Alpha("canine"));
		Assert.Equal(1f, Alpha("molar"));
		Run("wait 1", "send /GUIController OnClicked_BB_Glassy_undo", "wait 2.5");
		Assert.Null(Find("/GUIController").GetComponent<COpacity>());
	}

	[Fact]
	public void ExplodeMovesThePartsOutAndImplodePutsThemBack()
	{
		Open();
		Run("send /GUIController OnClicked_BB_Explode");
		Assert.True(Main.exploded);
		Assert.NotEqual(Vector3.zero, Part("incisor").transform.localPosition);
		// Parts move out to different positions, not all by one shared offset.
		Assert.NotEqual(Part("incisor").transform.localPosition, Part("molar").transform.localPosition);
		Run("send /GUIController OnClicked_BB_Implode");
		Assert.False(Main.exploded);
		Assert.Equal(Vector3.zero, Part("incisor").transform.localPosition);
	}

	[Fact]
	public void HideRecordsThePartInCStoreAndUnhideBringsBackTheLast()
	{
		Open();
		Use("OnClicked_BB_Hide", "incisor");
		Run("point " + Model + "/molar", "tap");
		Assert.False(Part("incisor").activeSelf);
		Assert.False(Part("molar").activeSelf);
		// Each hidden part is one HidingData entry; Unhide brings back the last hidden, molar, and
		// leaves incisor hidden, like a stack.
		Assert.Equal(2, CStore.HidingData.Count);
		Run("send /GUIController OnClicked_BB_Unhide");
		Assert.True(Part("molar").activeSelf);
		Assert.False(Part("incisor").activeSelf);
		Assert.Equal("Hide_u", Find("/__AudioManager").GetComponent<AudioSource>().lastPlayed);
	}

	[Fact]
	public void AnalyzeFramesTheTappedPartUntilAnotherToolIsChosen()
	{
		Open();
		Use("OnClicked_BB_Analyze", "canine");
		Assert.Same(Part("canine"), Gui.analyzingObject);
		Assert.True(Gui.AnalyzingZoomer.enabled);
		// Choosing another tool clears the analysed part and turns the zoomer off.
		Run("send /GUIController OnClicked_BB_Rotate");
		Assert.Null(Gui.analyzingObject);
		Assert.False(Gui.AnalyzingZoomer.enabled);
	}

	[Fact]
	public void HighlightBoxesTheTappedPartAndUndoClearsTheBoxes()
	{
		Open();
		Use("OnClicked_BB_Highlight", "canine");
		Run("tap");
		Assert.Equal(1, Part("canine").transform.childCount);	// one box however often tapped
		Assert.Equal("BoundingBox", Part("canine").transform.GetChild(0).name);
		Run("send /GUIController OnClicked_BB_Highlight_undo", "frames 1");
		Assert.Equal(0, Part("canine").transform.childCount);
	}

	[Fact]
	public void ResetUndoesEveryToolAndGoesBackToRotate()
	{
		Open();
		Use("OnClicked_BB_Hide", "incisor");
		Use("OnClicked_BB_Glassy", "canine");
		Use("OnClicked_BB_Titles", "canine");
		Use("OnClicked_BB_Highlight", "molar");
		// Draw is switched on, tapped once to draw a line and switched off again, so Reset must
		// also clear a line left after drawing ended.
		Run("send /GUIController OnClicked_RB_Draw", "tap", "send /GUIController OnClicked_RB_Draw");
		// Reset comes while exploded, so it must implode as well; one second is waited before the
		// checks.
		Run("send /GUIController OnClicked_BB_Explode", "send /GUIController OnClicked_BB_Reset", "wait 1");
		Assert.Equal(0, DrawVectorLine.Instance.LineCount);
		Assert.True(Part("incisor").activeSelf);
		Assert.Equal(1f, Alpha("canine"));
		Assert.Null(Find("/TitlesCanvas/Title_canine"));
		Assert.Equal(0, Part("molar").transform.childCount);
		Assert.False(Main.exploded);
		Assert.Equal(Vector3.zero, Part("molar").transform.localPosition);
		Assert.Equal(CMainController.ActionMode.ROTATE, Main.activeAction);
		Assert.Equal("Reset", Find("/__AudioManager").GetComponent<AudioSource>().lastPlayed);
	}

	[Fact]
	public void AnAnimatedModelRefusesTheTools()
	{
		Open();
		// Set directly instead of loading an animated model; Hide, Explode and Draw must then each
		// be refused.
		Gui.IsAnimatedModel = true;
		Run("send /GUIController OnClicked_BB_Hide", "send /GUIController OnClicked_BB_Explode", "send /GUIController OnClicked_RB_Draw");
		Assert.Contains("MSGBOX: Cannot perform this action on\nAnimated Object!", Log);
		Assert.Equal(CMainController.ActionMode.ROTATE, Main.activeAction);
		Assert.False(Main.exploded);
		Assert.False(Gui.painter.enabled);
	}

	[Fact]
	public void DrawModeDrawsALineOnATapInsteadOfUsingTheTool()
	{
		Open();
		// Hide is chosen first so the tap below shows that draw mode takes the tap instead of
		// hiding the part.
		Run("send /GUIController OnClicked_BB_Hide", "send /GUIController OnClicked_RB_Draw");
		Assert.True(Gui.painter.enabled);
		Assert.True(Find("/DrawCanvas").activeSelf);
		Assert.False(Find("/PanelsCanvas").activeSelf);
		// Drawing freezes orbiting and swaps the panels canvas for the draw canvas; turning draw
		// off restores all three.
		Assert.True(Gui.tbOrbit.IsFrozen);
		Run("point " + Model + "/incisor", "tap");
		Assert.Equal(1, DrawVectorLine.Instance.LineCount);
		Assert.True(Part("incisor").activeSelf);
		Run("send /GUIController OnClicked_RB_Draw");
		Assert.False(Gui.painter.enabled);
		Assert.False(Find("/DrawCanvas").activeSelf);
		Assert.True(Find("/PanelsCanvas").activeSelf);
		Assert.False(Gui.tbOrbit.IsFrozen);
	}

	[Fact]
	public void AQualityPresetSetsTheLevelOfItsName()
	{
		Start("AppScene");
		Run("send /GUIController OnQuality_Fastest");
		// Fastest maps to level 0 and Beautiful to level 4.
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Run("send /GUIController OnQuality_Beautiful");
		Assert.Equal(4, QualitySettings.GetQualityLevel());
	}

	[Fact]
	public void FeedbackOpensOverThePanelsAndClosingBringsThemBack()
	{
		Open();
		Run("send /GUIController OnClicked_SuggestUs");
		Assert.True(Find("/FeedbackCanvas").activeSelf);
		Assert.Equal("Feed Back", Find("/FeedbackCanvas/Title").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(1, FeedbackController.Instance.actionType);
		// The panels are moved to y -10000 rather than disabled, and put back at 0 on close.
		Assert.Equal(-10000f, Find("/PanelsCanvas").transform.localPosition.y);
		Run("send /Managers OnClick_Close");
		Assert.False(Find("/FeedbackCanvas").activeSelf);
		Assert.Equal(0f, Find("/PanelsCanvas").transform.localPosition.y);
	}
}
