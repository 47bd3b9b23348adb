// The host's part: what each Unity scene file would hold (objects, parents, inspector fields, skins).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each scene builder creates its objects through Obj, fills component fields directly, and then
/// calls Activate once so all the objects switch on together.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The list is shared by every builder, so each builder must end with Activate; otherwise its
	/// objects would be switched on by the next scene's Activate.
	/// </summary>
	static List<GameObject> toActivate = new List<GameObject>();

	public static void RegisterAll()
	{
		// Registration only maps a name to a builder, and nothing is built until Engine.LoadScene.
		// "AR_Animals" and "AppScene" build identical objects.
		Engine.RegisterScene("Intro", Intro);
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("AppScene", AppScene);
		Engine.RegisterScene("AR_Animals", AppScene);
		Engine.RegisterScene("Tools", Tools);
	}

	// Objects are built inactive and switched on at the end, so fields are set before Awake/OnEnable, as a scene loads.
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		// An object created with active false never enters toActivate and stays off after Activate
		// until other code enables it, as "LicDirect" does.
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent.transform;
		if (active) toActivate.Add(go);
		return go;
	}

	static void Activate()
	{
		// Objects are switched on in creation order, and a parent is always created before the
		// children passed to it, so each parent is active before its children. Children of an
		// object built inactive, such as "Continue" under "TrialInfoCanvas", get activeSelf true
		// but stay inactive in the hierarchy.
		foreach (GameObject go in toActivate) go.SetActive(true);
		toActivate.Clear();
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		// The label object goes through Obj, so it is active unless its parent was built inactive.
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Texture2D Tex(string name)
	{
		// Every texture made here is a blank 64x64 that carries only a name.
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}

	static GUISkin Skin(params string[] styles)
	{
		GUISkin skin = new GUISkin();
		// Each name becomes one style of a new skin.
		foreach (string s in styles) skin.AddStyle(s);
		return skin;
	}

	static void Intro()
	{
		GameObject go = Obj("Intro");
		CIntroPlayer intro = go.AddComponent<CIntroPlayer>();
		// Every intro screen and text is a child of "Intro"; only the direct licence screen starts
		// inactive.
		intro.movieScreen = Obj("MovieScreen", go).AddComponent<GUITexture>();
		intro.schoolName = Obj("SchoolName", go).AddComponent<GUIText>();
		intro.schoolAddress = Obj("SchoolAddress", go).AddComponent<GUIText>();
		intro.screen_lic_direct = Obj("LicDirect", go, false).AddComponent<GUITexture>();
		intro.screen_lic_home_edition = Obj("LicHomeEdition", go).AddComponent<GUITexture>();
		intro.screen_lic_school_edition = Obj("LicSchoolEdition", go).AddComponent<GUITexture>();
		Activate();
	}

	static void Menu()
	{
		GameObject go = Obj("Menu");
		GUISkin skin = Skin("MainButton", "BtnStyle", "InfoStyle", "InfoSubtitleStyle", "InfoTextStyle", "WindowStyle");
		GUISkin arskin = Skin("TopBarStyle", "BackButtonStyle", "BottomBarStyle");
		// Both menus share arskin, and its BackButtonStyle gets its own "btn_back" texture,
		// separate from menu.texBack.
		arskin.GetStyle("BackButtonStyle").normal.background = Tex("btn_back");
		CMainMenu menu = go.AddComponent<CMainMenu>();
		// isActive is set before Activate, so it is already in place when CMainMenu wakes.
		menu.isActive = true;
		menu.skin = skin;
		menu.arskin = arskin;
		menu.texContest = Tex("btn_contest");
		// This is the one texture not made through Tex: it is 518x153, and its name is set by
		// hand.
		menu.texARView = new Texture2D(518, 153);
		menu.texARView.name = "btn_arview";
		menu.texARViewActive = Tex("btn_arview_active");
		menu.texLearnMore = Tex("btn_learnmore");
		menu.texLearnMoreActive = Tex("btn_learnmore_active");
		menu.texGetMarker = Tex("btn_getmarker");
		menu.texGetMarkerActive = Tex("btn_getmarker_active");
		menu.texWhatsGallarel = Tex("btn_whatsgallarel");
		menu.texWhatsGallarelActive = Tex("btn_whatsgallarel_active");
		menu.texBack = Tex("btn_back");
		menu.texBackActive = Tex("btn_back_active");
		menu.learnMoreBG = Tex("learnmore_bg");
		menu.whatGallarelBG = Tex("whatgallarel_bg");
		// CLearnMore and CWhatsGallarel share the same skin objects, but each gets its own "logo"
		// texture.
		CLearnMore learn = go.AddComponent<CLearnMore>();
		learn.skin = skin;
		learn.arskin = arskin;
		learn.texLogo = Tex("logo");
		CWhatsGallarel whats = go.AddComponent<CWhatsGallarel>();
		whats.skin = skin;
		whats.arskin = arskin;
		whats.texLogo = Tex("logo");
		CShowcase showcase = go.AddComponent<CShowcase>();
		showcase.skin = skin;
		showcase.texPlaceholder = Tex("showcase_placeholder");
		showcase.texBtnShare = Tex("btn_share");
		Activate();
	}

	static void AppScene()
	{
		GameObject cam = Obj("Main Camera");
		// The MainCamera tag is what lets Camera.main, and so CTools.GetMainCamera, find this
		// camera.
		cam.tag = "MainCamera";
		Camera mainCamera = cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		Skybox skybox = cam.AddComponent<Skybox>();
		cam.AddComponent<TouchController>();
		cam.AddComponent<AssetDownloader>();
		// The light and the stereo rig are children of the camera. The light's name is the one
		// listed later in gui.destroyChildsExclusion.
		GameObject light = Obj("Directional Light", cam);
		light.AddComponent<Light>();
		Obj("StereoRig", cam);

		GameObject holder = Obj("HOLDER");
		GameObject marker = Obj("MarkerObject");
		Obj("Holder", marker);
		GameObject arObject = Obj("ARObject");
		arObject.AddComponent<SmoothFollow>();
		// ARCamera, ImageTarget and ARShadowBase start inactive; GUIController receives them by
		// reference below.
		GameObject arCamera = Obj("ARCamera", null, false);
		arCamera.AddComponent<Camera>();
		GameObject imageTarget = Obj("ImageTarget", null, false);
		Obj("ImageTargetHeart");
		GameObject arShadow = Obj("ARShadowBase", null, false);
		GameObject sky3d = Obj("Skybox3D");

		// Canvases, each a root object that CanvasManager shows and hides.
		GameObject trial = Obj("TrialInfoCanvas", null, false);
		Obj("Continue", trial);
		GameObject home = Obj("HomeCanvas", null, false);
		Obj("ModelButton", home);
		GameObject panels = Obj("PanelsCanvas", null, false);
		GameObject rightPanel = Obj("RightPanel", panels);
		rightPanel.AddComponent<Animator>();
		// Replay and Quiz start inactive. GUIController holds both, and the Quiz object also
		// carries the Button that QuizController uses.
		GameObject btnReplay = Obj("Replay", panels, false);
		GameObject btnQuiz = Obj("Quiz", panels, false);
		GameObject left = Obj("LeftPanel", panels);
		// Both toggle groups and their toggles are handed to GUIController further down.
		ToggleGroup leftGroup = left.AddComponent<ToggleGroup>();
		Toggle tgl3d = Obj("3DView", left).AddComponent<Toggle>();
		Toggle tglAR = Obj("ARView", left).AddComponent<Toggle>();
		Toggle tglSBS = Obj("SBSView", left).AddComponent<Toggle>();
		ToggleGroup rightGroup = rightPanel.AddComponent<ToggleGroup>();
		Toggle tglAnalyze = Obj("Analyze", rightPanel).AddComponent<Toggle>();
		Toggle tglTitles = Obj("Titles", rightPanel).AddComponent<Toggle>();
		GameObject rightNav = Obj("RightNavigator", panels);
		rightNav.AddComponent<Animator>();
		GameObject sizePanel = Obj("SizePanel", panels);
		sizePanel.AddComponent<Animator>();
		GameObject draw = Obj("DrawCanvas", null, false);
		GameObject feedback = Obj("FeedbackCanvas", null, false);
		GameObject product = Obj("ProductInfoCanvas", null, false);
		GameObject sbsType = Obj("SBSTypeCanvas", null, false);
		GameObject sbsHelp = Obj("SBSHelpCanvas", null, false);
		GameObject anaglyph = Obj("AnaglyphDepthCanvas", null, false);
		GameObject share = Obj("ShareCanvas", null, false);
		GameObject quiz = Obj("QuizCanvas", null, false);
		GameObject msgbox = Obj("MsgBoxCanvas", null, false);
		// TitlesCanvas starts active, so the "screen" command lists it at once. The other canvases
		// appear there only once something enables them.
		GameObject titles = Obj("TitlesCanvas");
		GameObject sbsNav = Obj("SBSNavigator");

		GameObject managers = Obj("Managers");
		// CanvasManager receives every canvas root except TitlesCanvas and MsgBoxCanvas, plus the
		// RightPanel and a back-button label.
		CanvasManager cm = managers.AddComponent<CanvasManager>();
		cm.TrialInfoCanvas = trial;
		cm.HomeCanvas = home;
		cm.PanelsCanvas = panels;
		cm.RightPanel = rightPanel;
		cm.DrawCanvas = draw;
		cm.FeedbackCanvas = feedback;
		cm.ProductInfoCanvas = product;
		cm.SBSTypeCanvas = sbsType;
		cm.SBSHelpCanvas = sbsHelp;
		cm.AnaglyphDepthCanvas = anaglyph;
		cm.ShareCanvas = share;
		cm.QuizCanvas = quiz;
		cm.BackButtonText = Label("BackButton", panels);
		MsgBoxController mb = managers.AddComponent<MsgBoxController>();
		// The message box fields all live under MsgBoxCanvas, which starts inactive.
		mb.Panel = msgbox;
		mb.MessageText = Label("Message", msgbox);
		mb.ProgressText = Label("Progress", msgbox);
		mb.OkButton = Obj("OK", msgbox);
		HelpPanelController help = managers.AddComponent<HelpPanelController>();
		// HelpPanel starts inactive under PanelsCanvas, and HelpText sits inside it.
		help.panel = Obj("HelpPanel", panels, false);
		help.helpText = Label("HelpText", help.panel);
		// FeedbackController gets only its title label, which is placed in FeedbackCanvas.
		managers.AddComponent<FeedbackController>().titleText = Label("Title", feedback);
		managers.AddComponent<PostCaptureController>();
		CWaterMarkController watermark = managers.AddComponent<CWaterMarkController>();
		// The watermark and marker-help objects sit under TitlesCanvas, which is active from the
		// start.
		watermark.container = Obj("WaterMark", titles);
		watermark.shadow = Obj("WaterMarkShadow", titles);
		CMarkerHelpController markerHelp = managers.AddComponent<CMarkerHelpController>();
		markerHelp.container = Obj("MarkerHelp", titles);
		markerHelp.helpButton = Obj("MarkerHelpButton", titles);
		markerHelp.markerInfo = Label("MarkerInfo", markerHelp.container);
		managers.AddComponent<CMouseLimit>();
		managers.AddComponent<Settings>();
		managers.AddComponent<ModelsMarkerMonitor>().arObject = arObject;
		TTGUIHandler gh = managers.AddComponent<TTGUIHandler>();
		// LeftBar and RightBar are the same objects as LeftPanel and RightPanel, so EnableBar
		// switches those panels. LoginDialog starts inactive until ShowLoginDialog.
		gh.LeftBar = left;
		gh.RightBar = rightPanel;
		gh.TopBar = Obj("TopBar", panels);
		gh.BottomBar = Obj("BottomBar", panels);
		gh.LoginDialog = Obj("LoginDialog", titles, false);
		UnityUIAdapter adapter = managers.AddComponent<UnityUIAdapter>();
		managers.AddComponent<DrawVectorLine>();
		managers.AddComponent<LanguageManager>();
		managers.AddComponent<OrderManager>();
		managers.AddComponent<CCharController>();
		managers.AddComponent<MakeTTF>();
		managers.AddComponent<CLocation>();

		// The SBS help controller sits on the SBSHelpCanvas root itself. Its sprites are bare
		// objects that carry only names.
		SBSHelpController sbsHelpCtl = sbsHelp.AddComponent<SBSHelpController>();
		GameObject helpImage = Obj("HelpImage", sbsHelp);
		helpImage.AddComponent<Image>();
		sbsHelpCtl.btnImage = helpImage.AddComponent<Button>();
		sbsHelpCtl.sprite2 = new Sprite();
		sbsHelpCtl.sprite2.name = "sbs_help_2";
		sbsHelpCtl.sprite3 = new Sprite();
		sbsHelpCtl.sprite3.name = "sbs_help_3";
		sbsHelpCtl.tglDontShow = Obj("DontShowAgain", sbsHelp).AddComponent<Toggle>();
		// The navigator's Image is on the SBSNavigator root, while its Animator is on the SBSPanel
		// child.
		SBSPanelNavigator sbsNavCtl = sbsNav.AddComponent<SBSPanelNavigator>();
		sbsNavCtl.panel = Obj("SBSPanel", sbsNav);
		sbsNavCtl.animator = sbsNavCtl.panel.AddComponent<Animator>();
		sbsNavCtl.image = sbsNav.AddComponent<Image>();
		sbsNavCtl.downSprite = new Sprite();
		sbsNavCtl.downSprite.name = "sbs_down";
		// RightPanelNavigator lives on RightNavigator but drives RightPanel.
		rightNav.AddComponent<RightPanelNavigator>().panel = rightPanel;
		sizePanel.AddComponent<SizePanelNavigator>();

		GameObject ctl = Obj("GUIController");
		// The GUIController object also carries TBDragOrbit, the component CTools.FreezeDragOrbit
		// looks for, along with the other input and tool controllers.
		GUIController gui = ctl.AddComponent<GUIController>();
		ctl.AddComponent<CMainController>();
		ctl.AddComponent<CPainter>();
		ctl.AddComponent<TouchOrbit>();
		ctl.AddComponent<CBoundingBoxController>();
		ctl.AddComponent<TBDragOrbit>();
		gui.btnReplay = btnReplay;
		gui.btnQuiz = btnQuiz;
		gui.HOLDER = holder.transform;
		gui.guihandler = gh;
		gui.unityuiadapter = adapter;
		gui.LeftPanelScrollViewToggleGroup = leftGroup;
		gui.tgl3dView = tgl3d;
		gui.tglARView = tglAR;
		gui.tglSBSView = tglSBS;
		gui.RightPanelScrollViewToggleGroup = rightGroup;
		gui.tglAnalyze = tglAnalyze;
		gui.tglTitles = tglTitles;
		gui.mainCamera = mainCamera;
		// The ARCamera's Camera is fetched with GetComponent because no reference was kept when it
		// was added.
		gui.ARCamera = arCamera.GetComponent<Camera>();
		gui.imageTarget = imageTarget.transform;
		gui.markerObject = marker.transform;
		gui.mLight = light.GetComponent<Light>();
		gui.skyboxes = new List<GameObject> { sky3d };
		// The camera starts panned to (0, 1, 0) and tilted 10 degrees about x.
		gui.cameraInitialPan = new Vector3(0, 1, 0);
		gui.cameraInitialEulerAngles = new Vector3(10, 0, 0);
		gui.ARShadowBase = arShadow;
		gui.MainCamDirLight = light;
		gui.mainSkybox = skybox;
		gui.myGUISkin = Skin("WindowStyle");
		// The excluded name matches the light created as a child of the camera.
		gui.destroyChildsExclusion = new string[] { "Directional Light" };
		gui.bgmusicGUI = ctl.AddComponent<CBGMusicGUI>();
		gui.bgmusicGUI.skin = gui.myGUISkin;
		// Resources.Load with "as AudioClip" gives a null entry when a clip is missing.
		gui.bgmusicGUI.clips = new AudioClip[] {
			Resources.Load("Music/Calm", typeof(AudioClip)) as AudioClip,
			Resources.Load("Music/Bright", typeof(AudioClip)) as AudioClip
		};
		CElabController elab = ctl.AddComponent<CElabController>();
		// MenuCanvas is an inactive root held only by CElabController.
		elab.MenuCanvas = Obj("MenuCanvas", null, false);
		CTManager trialRecord = ctl.AddComponent<CTManager>();
		// Trial data goes to <persistentDataPath>/trial/tdata.bin with 15 trial days, beside the
		// config.dat that CTools keeps in the same base path.
		trialRecord.dir = Application.persistentDataPath + "/trial";
		trialRecord.filename = "tdata.bin";
		trialRecord.trialdays = 15;
		QuizController quizCtl = ctl.AddComponent<QuizController>();
		quizCtl.btnQuiz = btnQuiz.AddComponent<Button>();
		quizCtl.option1 = Label("Option1", quiz);
		quizCtl.option2 = Label("Option2", quiz);
		quizCtl.option3 = Label("Option3", quiz);
		quizCtl.option4 = Label("Option4", quiz);
		// The Correct, Wrong and Finished objects start inactive in QuizCanvas; the four option
		// labels start active.
		quizCtl.btnCorrect = Obj("Correct", quiz, false).AddComponent<Button>();
		quizCtl.btnWrong = Obj("Wrong", quiz, false).AddComponent<Button>();
		quizCtl.panelFinished = Obj("Finished", quiz, false);
		// The material copies a Diffuse-shader material and is tinted white at 0.3 alpha.
		quizCtl.TransparentMaterial = new Material(new Material(Shader.Find("Diffuse")));
		quizCtl.TransparentMaterial.name = "Transparent";
		quizCtl.TransparentMaterial.color = new Color(1, 1, 1, 0.3f);
		ctl.AddComponent<ProductInfoController>();
		Activate();
	}

	static void Tools()
	{
		GameObject go = Obj("Tools");
		go.AddComponent<CSystemInfo>();
		go.AddComponent<CVRWatcher>();
		go.AddComponent<CMousePointer>();
		go.AddComponent<CDepthController>();
		go.AddComponent<FPSCounter>();
		go.AddComponent<CObjectSelection>();
		go.AddComponent<CachingLoadingExample>();
		// EditCakeText.parent is the root "cake_chocolate_01"; the MeshRenderer sits on its "Cake"
		// child.
		GameObject cake = Obj("cake_chocolate_01");
		Obj("Cake", cake).AddComponent<MeshRenderer>();
		EditCakeText edit = go.AddComponent<EditCakeText>();
		edit.parent = cake;
		edit.allowEditText = true;
		edit.skin = Skin("BtnStyle", "WindowStyle");
		edit.texOk = Tex("btn_ok");
		edit.texOkActive = Tex("btn_ok_active");
		edit.texCancel = Tex("btn_cancel");
		edit.texCancelActive = Tex("btn_cancel_active");
		edit.texMat = new Material[4];
		for (int i = 0; i < 4; i++)
		{
			edit.texMat[i] = new Material(Shader.Find("Diffuse"));
			// For i = 0 the name is "cake_text_0" + 1, which gives "cake_text_01"; the loop runs
			// up to "cake_text_04".
			edit.texMat[i].name = "cake_text_0" + (i + 1);
		}
		GameObject gui = Obj("GUI");
		Obj("Controls", gui);
		Activate();
	}
}
