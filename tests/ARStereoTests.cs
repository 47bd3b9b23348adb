using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test drives the scene named AppScene through World. It passes command strings to Run, such
/// as frames, wait and send with an object path, a method name and an optional argument. It then
/// checks the result through Find paths, the captured Log lines and fields of
/// GUIController.Instance. OpenModel and GoAR are the shared set-up steps, and Setting and Relaunch
/// change the environment before a scene starts. Each test covers one switch between 3D, AR and
/// side-by-side stereo, or one help panel.
/// </summary>
public class ARStereoTests : World
{
	/// <summary>
	/// Read from GUIController.Instance on every use rather than stored, so after Relaunch it gives
	/// whatever instance exists then.
	/// </summary>
	GUIController Gui { get { return GUIController.Instance; } }

	/// <summary>
	/// Starts the scene, lets frames and waits pass, then sends StartUI and OnModelClick to
	/// /GUIController. Later tests start from this opened model, and
	/// ThreeDTVShowsHelpPagesUntilDontShowAgain calls it again after Relaunch.
	/// </summary>
	void OpenModel()
	{
		Start("AppScene");
		Run("frames 10", "send /GUIController StartUI", "wait 12", "send /GUIController OnModelClick", "wait 15");
	}

	void GoAR()
	{
		Run("send /GUIController OnClicked_RB_AR", "wait 1");
		// ImageTarget must still be inactive after choosing AR and before the marker check reports
		// true, so the test fails early if AR turns it on too soon.
		Assert.False(Find("/ImageTarget").activeSelf);
		Run("send /GUIController MarkerCheckHandler true", "wait 1");
	}

	[Fact]
	public void ARWithoutWebcamSaysCameraIsRequired()
	{
		OpenModel();
		GoAR();
		Assert.Contains("POPUP:  | Camera is required for AR mode to function.", Log);
		Assert.Null(Find("/MarkerObject").transform.parent);
		Assert.Equal(GUIController.EnumSelectionMode.ThreeDMode, Gui.selectedMode);
	}

	[Fact]
	public void ARWithWebcamFollowsTheMarkerThenBackTo3D()
	{
		// Set before OpenModel, so the scene starts with one webcam available.
		Setting("ELAB_WEBCAMS", "1");
		OpenModel();
		GoAR();
		// Kept in a local so the last checks can see it unparented again after returning to 3D.
		GameObject marker = Find("/ImageTarget/MarkerObject");
		Assert.NotNull(marker);
		Assert.True(Find("/ARCamera").activeSelf && Find("/ARShadowBase").activeSelf);
		Assert.False(Gui.mainCamera.enabled || Find("/Main Camera/Directional Light").activeSelf || Find("/Skybox3D").activeSelf);
		Assert.True(Gui.tbOrbit.IsFrozen);
		Assert.Equal(GUIController.EnumSelectionMode.ARMode, Gui.selectedMode);

		// Choosing the Heart marker must store its name in Settings and move the SmoothFollow
		// target to ImageTargetHeart.
		Run("send /Managers OnMarkerChanged Heart");
		Assert.Equal("Heart", Settings.Instance.currentMarkerName);
		Assert.Same(Find("/ImageTargetHeart").transform, Find("/ARObject").GetComponent<SmoothFollow>().target);

		// Stereo is refused while in AR: a message box appears, the AR toggle stays on and the SBS
		// type canvas never opens.
		Run("send /GUIController start_stereo_sbs");
		Assert.Contains("MSGBOX: This feature is not available in AR mode!", Log);
		Assert.True(Gui.tglARView.isOn);
		Assert.False(Gui.tglSBSView.isOn || Find("/SBSTypeCanvas").activeSelf);

		// Going back to 3D must undo every AR change checked above: camera, light, skybox,
		// TouchController and the orbit freeze.
		Run("send /GUIController OnClicked_RB_3D", "wait 2");
		Assert.Null(marker.transform.parent);
		Assert.False(Find("/ARCamera").activeSelf || Find("/ARShadowBase").activeSelf || Find("/ImageTarget").activeSelf);
		Assert.True(Gui.mainCamera.enabled && Find("/Main Camera/Directional Light").activeSelf && Find("/Skybox3D").activeSelf);
		Assert.True(Find("/Main Camera").GetComponent<TouchController>().enabled);
		Assert.False(Gui.tbOrbit.IsFrozen);
		Assert.Equal(GUIController.EnumSelectionMode.ThreeDMode, Gui.selectedMode);
	}

	[Fact]
	public void MarkerHelpShowsAndHidesItsButtonUntilClicked()
	{
		Start("AppScene");
		CMarkerHelpController help = CMarkerHelpController.Instance;
		GameObject panel = Find("/TitlesCanvas/MarkerHelp"), button = Find("/TitlesCanvas/MarkerHelpButton");
		Assert.False(panel.activeSelf || button.activeSelf);
		help.Show();
		Assert.True(panel.activeSelf);
		Assert.False(button.activeSelf);
		help.Hide();
		Assert.False(panel.activeSelf);
		Assert.True(button.activeSelf);
		// After the help button is clicked, Hide no longer brings the button back; only
		// ShowHelpButton does.
		help.OnClick_BtnHelp();
		help.Show();
		help.Hide();
		Assert.False(button.activeSelf);
		help.ShowHelpButton();
		Assert.True(button.activeSelf);
	}

	[Fact]
	public void StereoRefusedWhileLockedAndWithoutPermission()
	{
		Start("AppScene");
		// Asked before any model is open, stereo shows ProductInfoCanvas instead of the SBS type
		// choice.
		Run("frames 10", "send /GUIController start_stereo_sbs");
		Assert.True(Find("/ProductInfoCanvas").activeSelf);
		Assert.False(Find("/SBSTypeCanvas").activeSelf);

		// The settings file is replaced with an empty permissions list only while the model opens.
		// The finally block restores it for the other tests. The later refusal shows that
		// permissions were read during OpenModel, not at the stereo request.
		string settings = Application.streamingAssetsPath + "/settings.json", kept = File.ReadAllText(settings);
		try
		{
			File.WriteAllText(settings, "{\"permissions\":[]}");
			OpenModel();
		}
		finally { File.WriteAllText(settings, kept); }
		Run("send /GUIController start_stereo_sbs");
		Assert.Contains("MSGBOX: " + Constants.NO_PERMISSION_MSG, Log);
		Assert.False(Find("/SBSTypeCanvas").activeSelf);
	}

	[Fact]
	public void AnaglyphStartsAndStopRestoresTheView()
	{
		OpenModel();
		Run("send /GUIController start_stereo_sbs");
		Assert.True(Find("/SBSTypeCanvas").activeSelf);
		Assert.False(Find("/PanelsCanvas").activeSelf);
		// Saved before stereo starts so stop_stereo_sbs can be checked to restore it after the
		// test sets it to 20.
		float fov = Gui.mainCamera.fieldOfView;
		Run("send /GUIController OnClick_SBSType_Anaglyph");
		Assert.False(Find("/SBSTypeCanvas").activeSelf);
		Assert.Equal(GUIController.EnumSelectionMode.SBSMode, Gui.selectedMode);

		// Each OnClick_Navigator toggles the anaglyph depth panel; the first click also puts the
		// animator in SBSPanelShow.
		Run("send /SBSNavigator OnClick_Navigator", "wait 1");
		Assert.True(Find("/AnaglyphDepthCanvas").activeSelf);
		Assert.Equal("SBSPanelShow", SBSPanelNavigator.Instance.animator.currentState);
		Run("send /SBSNavigator OnClick_Navigator", "wait 1");
		Assert.False(Find("/AnaglyphDepthCanvas").activeSelf);

		// What the stereo rig does to the camera.
		new GameObject("StereoRig").transform.parent = Gui.mainCamera.transform;
		Gui.mainCamera.fieldOfView = 20;
		CMouseLimit.Instance.LimitMouseMovement(Vector2.zero, new Vector2(1, 1));
		// Stop must remove the added StereoRig child but keep Directional Light under the camera,
		// restore the field of view and end the mouse limit.
		Run("send /GUIController stop_stereo_sbs", "frames 1");
		Assert.Null(Find("/Main Camera/StereoRig"));
		Assert.NotNull(Find("/Main Camera/Directional Light"));
		Assert.Equal(fov, Gui.mainCamera.fieldOfView);
		Assert.False(CMouseLimit.Instance.IsLimiting);
		Assert.True(Find("/PanelsCanvas").activeSelf && Gui.tgl3dView.isOn);
		Assert.Equal(GUIController.EnumSelectionMode.ThreeDMode, Gui.selectedMode);
	}

	[Fact]
	public void ThreeDTVShowsHelpPagesUntilDontShowAgain()
	{
		OpenModel();
		// The 3DTV type first shows help pages. The mode stays ThreeDMode through sbs_help_2 and
		// sbs_help_3 and becomes SBSMode only when the third click closes the canvas.
		Run("send /GUIController start_stereo_sbs", "send /GUIController OnClick_SBSType_3DTV");
		Assert.True(Find("/SBSHelpCanvas").activeSelf);
		Image page = Find("/SBSHelpCanvas/HelpImage").GetComponent<Image>();
		Run("send /SBSHelpCanvas OnClick_Image");
		Assert.Equal("sbs_help_2", page.overrideSprite.name);
		Run("send /SBSHelpCanvas OnClick_Image");
		Assert.Equal("sbs_help_3", page.overrideSprite.name);
		Assert.Equal(GUIController.EnumSelectionMode.ThreeDMode, Gui.selectedMode);
		Run("send /SBSHelpCanvas OnClick_Image");
		Assert.False(Find("/SBSHelpCanvas").activeSelf);
		Assert.Equal(GUIController.EnumSelectionMode.SBSMode, Gui.selectedMode);

		// Stopping and starting again shows the pages once more; ticking DontShowAgain then enters
		// SBSMode at once.
		Run("send /GUIController stop_stereo_sbs", "send /GUIController start_stereo_sbs", "send /GUIController OnClick_SBSType_3DTV",
			"send /SBSHelpCanvas OnToggle_DontShowAgain true");
		Assert.Equal(GUIController.EnumSelectionMode.SBSMode, Gui.selectedMode);

		// The next launch skips the pages and goes straight to stereo.
		Relaunch();
		OpenModel();
		Run("send /GUIController start_stereo_sbs", "send /GUIController OnClick_SBSType_3DTV");
		Assert.False(Find("/SBSHelpCanvas").activeSelf);
		Assert.Equal(GUIController.EnumSelectionMode.SBSMode, Gui.selectedMode);
	}
}
