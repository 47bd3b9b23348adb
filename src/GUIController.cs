/*
 * Runs the app's model-viewing session as one scene component. Start switches off the interaction
 * components, registers JSON converters for Unity structs, loads the animation clips, starts the
 * managers and keeps a hidden copy of the main camera; the first LateUpdate after that shows
 * either trial info or the main UI. Button handlers move between 3D, AR and side-by-side stereo by
 * swapping cameras, culling masks and parenting, and they open .tub projects through
 * ProjectManager. Playback runs ClearStep, InitStep and PrepareStep in that order. PrepareStep
 * plays the items at order number triggerCount and schedules AutoplayOrders, which goes through
 * OnTriggered back to PrepareStep until the orders run out and OnFinishedAllOrders hands control
 * back to the user.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

using JsonFx.Json;

using fastJSON;

using ActivityPlayer;

using Vectrosity;

using UnionAssets.FLE;
using bbv.Common.StateMachine;
using bbv.Common.StateMachine.Events;

using jp.cyberrex.dnar.android;
using jp.cyberrex.dnar.model;


using Prime31;

using UnityEngine.UI;
using BugSense;

/// <summary>
/// Other scripts reach this component through the static Instance. Several members are called only
/// by name through SendMessage, Invoke, iTween callbacks or SBSHelpController.callbackMethod, so
/// renaming them breaks those calls without a compile error.
/// </summary>
public class GUIController : MonoBehaviour
{
	
	private const float 	topicBtnWidth = 140;
	private const float 	topicBtnHeight = 120;

	public static bool STANDALONE = false;

	/// <summary>
	/// When true, CheckInteractivityLock returns false at once, so every locked feature is allowed
	/// and the product info canvas is never shown.
	/// </summary>
	public static bool FULL_ACCESS = false;

	/// <summary>
	/// Load3D shows or hides the quiz button from this flag.
	/// </summary>
	public static bool QUIZ_EXISTS = false;

	public GameObject btnReplay;

	public GameObject btnQuiz;

	public Transform HOLDER;

	/// <summary>
	/// The order number being played inside the current step. InitStep resets it to 0, and
	/// AutoplayOrders or OnTriggered advance it; PrepareStep plays only the items whose order
	/// equals it.
	/// </summary>
	private int triggerCount = 0;

	public TTGUIHandler guihandler;
	public UnityUIAdapter unityuiadapter;

	public ToggleGroup LeftPanelScrollViewToggleGroup;
	public Toggle tgl3dView;
	public Toggle tglARView;
	public Toggle tglSBSView;

	public ToggleGroup RightPanelScrollViewToggleGroup;
	public Toggle tglAnalyze;
	public Toggle tglTitles;

	public Camera mainCamera;
	public Camera ARCamera;
	public Transform imageTarget;
	public Transform markerObject;

	public AudioClip orderClip;

	public Transform mSelectedObject;
	public CExtra mSelectedObjectExtra;
	public CItem mSelectedItem;
	public Light mLight;

	/// <summary>
	/// While an EXPERIMENT object is being stepped through, triggerCount is held and each timer
	/// tick advances expObj's own sub-steps instead.
	/// </summary>
	private bool expStepping = false;
	private CObject expObj = null;

	/// <summary>
	/// Set in PrepareStep to the order table count plus the current experiment's step count. With 3
	/// orders and no experiment it is 3, so triggerCount 0 to 3 each schedule another tick and
	/// triggerCount 4 ends playback.
	/// </summary>
	public int MAX_ORDERNO = 0;

	/// <summary>
	/// selectedMode holds one of these values; ARMode and SBSMode make several handlers refuse or
	/// skip work.
	/// </summary>
	public enum EnumSelectionMode
	{
		NONE = 0,
		HDMode,
		ThreeDMode,
		ARMode,
		SBSMode
	}

	public OperationMode 	opMode = OperationMode.ARPLAYER;
	public EnumSelectionMode selectedMode = EnumSelectionMode.HDMode;

	public int selectedSubjectIndex = -1;
	public string SelectedTextureName = string.Empty;
	[HideInInspector]
	public string ModelNameToLoad = string.Empty;
	public string ContentDir = string.Empty;

	private int selectedTopicIndex = -1;

	private UnityEngine.GUIContent[] 	topicContent = new UnityEngine.GUIContent[0];
	private Vector2 					topicScrollViewPos = Vector2.zero;

	/// <summary>
	/// -1 means no stereo kind has been chosen yet, so start_stereo_sbs shows the type picker. The
	/// type buttons set 0 (anaglyph) or 1 (3D TV), and stop_stereo_sbs resets it to -1.
	/// </summary>
	public int sbsType = -1;

	public string SUBJECTS_BASEPATH = string.Empty;
	/// <summary>
	/// While true, OnClicked_RB_AR returns before entering AR. MarkerCheckHandler clears it and
	/// retries, and OnClicked_RB_3D sets it again.
	/// </summary>
	private bool AskHaveMarkerOrNot = true;
	private bool skyboxes_enabled = true;

	/// <summary>
	/// LateUpdate clears this on its first run after Start has finished, so the first-run choice
	/// happens once.
	/// </summary>
	[HideInInspector]
	public bool firsttime = true;

	public string SelectedVersion = string.Empty;

	[HideInInspector]
	public string loggingUsername = string.Empty;

	private GUIController()
	{
		// Instance is assigned at construction, so it is already set when Start and the other
		// handlers run.
		Instance = this;
	}

	/// <summary>
	/// Starts true; CheckInteractivityLock reports it unless FULL_ACCESS is set.
	/// </summary>
	public static bool InteractivityLocked = true;
	/// <summary>
	/// True after Load3D and false after a surgical prefab is loaded. It decides whether the replay
	/// and quiz buttons show and whether the right panel comes back after drawing.
	/// </summary>
	public static bool INTERACTIVE_MODEL = true;
	/// <summary>
	/// The name of the prefab currently under HOLDER; empty means none is loaded.
	/// UnloadCurrentModel picks its branch from this value.
	/// </summary>
	public static string CurrentSurgicalModel = string.Empty;
	public static string ProjectAssetBundleUrl = string.Empty;
	private string screenshotPath = string.Empty;

	public Hashtable userMatTable = new Hashtable();

	/// <summary>
	/// The order of these steps matters. Interaction components are switched off before any model
	/// exists, and the camera culling mask is read before any mode change zeroes it.
	/// LoadAnimationClips throws on a missing clip, which ends this coroutine early, so
	/// start_finished stays false and LateUpdate never runs its first-run logic.
	/// </summary>
	IEnumerator Start()
	{
		CanvasManager.Instance.SetBackButtonText("Menu");

		// Clears everything parented to the main camera except children whose names are listed in
		// destroyChildsExclusion.
		DestroyChilds(mainCamera.gameObject, destroyChildsExclusion);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		IsRunningInOpenGL = false;

		CTools.SetActivityTweensEnabled(!IsRunningInOpenGL);
	
		mainCamera.renderingPath = RenderingPath.Forward;

		var maincamgo = GameObject.Find(Constants.MAINCAM_NAME);
		if(maincamgo != null)
		{
			ad = maincamgo.GetComponent<AssetDownloader>();
		}
		
		// The untouched mask of the main camera. Load3D and LoadInSBS later set the live mask to
		// 0, and LoadSelectedVersionModel and stop_stereo_sbs restore this value.
		master_cullingmask_maincam = mainCamera.cullingMask;
		
		mainSkybox.enabled = true;

		// Each of these components must be on this GameObject; if one is missing, GetComponent
		// returns null and the .enabled access throws.
		mainController = gameObject.GetComponent<CMainController>();
		if(mainController.enabled)
		{
			mainController.enabled = false;	
		}

		painter = gameObject.GetComponent<CPainter>();
		if(painter.enabled)
		{
			painter.enabled = false;	
		}
		
		AnalyzingZoomer = gameObject.GetComponent<TouchOrbit>();
		if (AnalyzingZoomer.enabled)
		{
			AnalyzingZoomer.enabled = false;	
		}
		
		boundingBoxController = gameObject.GetComponent<CBoundingBoxController>();
		if (boundingBoxController.enabled)
		{
			boundingBoxController.enabled = false;	
		}
		
		tbOrbit = gameObject.GetComponent<TBDragOrbit>();

		var canvas = GameObject.Find("/TITLER");
		if (canvas != null)
		{
			canvas.SetActive(false);
		}

		// Registers converters so later JSON.Instance calls, such as the license parse in
		// CheckConfig, can read and write these Unity structs.
		JSON.Instance.RegisterCustomType(typeof(Color),	CTools.ColorSerializer,	CTools.ColorDeserializer);
		JSON.Instance.RegisterCustomType(typeof(Vector2),CTools.Vector2Serializer,CTools.Vector2Deserializer);
		JSON.Instance.RegisterCustomType(typeof(Vector3),CTools.Vector3Serializer,CTools.Vector3Deserializer);
		JSON.Instance.RegisterCustomType(typeof(Quaternion),CTools.QuaternionSerializer,CTools.QuaternionDeserializer);

		LoadAnimationClips();

		CSettings.Init();
		CAccountManager.Init();
		HighlightManager.Init();
		LightManager.Init();
		AudioManager.Init();
		IOManager.Init();

		// A hidden camera holding a copy of the main camera's settings. ContinueSBS takes a fresh
		// copy just before stereo starts, and stop_stereo_sbs copies it back onto the main camera.
		bakCam = new GameObject("__BAK_CAM", typeof(Camera));
		bakCam.camera.CopyFrom(mainCamera);
		bakCam.SetActive(false);	//hidden

		// LateUpdate does nothing until this is set.
		start_finished = true;
		yield return null;
	}

	/// <summary>
	/// Loads the six clips from Resources/Animations and renames each clip to its key, so a clip
	/// name and its dictionary key always match. A missing clip throws with the path, and a
	/// repeated name would make Add throw.
	/// </summary>
	void LoadAnimationClips()
	{
		string[] names = new string[] {
			"peelAnimation01",
			"peelAnimation02",
			"peelAnimation03",
			
			"twistAnim_01",
			"twistAnim_02",
			"twistAnim_03"
		};

		animClips = new Dictionary<string, AnimationClip>();

		foreach(string name in names) {
			var clip = Resources.Load("Animations/" + name, typeof(AnimationClip)) as AnimationClip;
			if(clip == null) {
				throw new Exception(string.Format("Resources/Animations/{0} - NOT FOUND (or) unable to load!", name));
			}
			clip.name = name;
			animClips.Add(name, clip);
		}
	}

	/// <summary>
	/// Only the six names loaded in LoadAnimationClips are valid; any other name throws
	/// KeyNotFoundException.
	/// </summary>
	public AnimationClip GetAnimationClipNamed(string name)
	{
		return animClips[name];
	}

	/// <summary>
	/// These name getters return the same keys that the clip getters below look up: peel uses
	/// peelAnimation03, peel undo uses twistAnim_03, highlight uses twistAnim_01 and highlight undo
	/// uses twistAnim_02.
	/// </summary>
	public string GetPeelAnimationClipName()
	{
		return "peelAnimation03";
	}

	public string GetPeelUndoAnimationClipName()
	{
		return "twistAnim_03";
	}

	public string GetHighlightAnimationClipName()
	{
		return "twistAnim_01";
	}

	public string GetHighlightUndoAnimationClipName()
	{
		return "twistAnim_02";
	}
	
	public AnimationClip GetPeelAnimationClip()
	{
		return animClips["peelAnimation03"];			
	}

	public AnimationClip GetPeelUndoAnimationClip()
	{
		return animClips["twistAnim_03"];
	}
	
	public AnimationClip GetHighlightAnimationClip()
	{
		return animClips["twistAnim_01"];
	}

	public AnimationClip GetHighlightUndoAnimationClip()
	{
		return animClips["twistAnim_02"];
	}

	public void BackOrExit()
	{
		CanvasManager.Instance.HidePanelsCanvas();
	}

	void LateUpdate()
	{
		if(!start_finished) return;
		
		if(firsttime)
		{
			firsttime = false;
				
			// The default of -1 means a missing key also shows the trial info canvas; only a
			// stored 0 goes straight to StartUI.
			if(PlayerPrefs.GetInt(Constants.KEY_FIRST_RUN, -1) != 0)
			{
				CanvasManager.Instance.ShowTrialInfoCanvas();
			}
			else
			{
				CElabController.Instance.StartUI();
			}
		}
	}

	/// <summary>
	/// Reads the stored license config and leads to either the wizard dialog or the login dialog. A
	/// missing or empty config, a device id mismatch, or a missing or past end date each end at the
	/// login dialog. An exceeded day count shows a message and stops.
	/// </summary>
	IEnumerator CheckConfig()
	{
		guihandler.EnableBar(EnumBars.LEFT_BAR, true);

		bool	config_exists = false;
		yield return StartCoroutine(CTools.ConfigExists((bool Value) => {
			config_exists = Value;
		}	));
		
		if(config_exists)
		{
			string	config_str = string.Empty;
			yield return StartCoroutine(CTools.GetConfigContents((string Value) => {
				config_str = Value;
			} ));
			
			if(!string.IsNullOrEmpty(config_str))
			{
				var lic = JSON.Instance.ToObject<JLic>(config_str);
				licInfo = lic;
				loggingUsername = lic.username;

				if (!string.IsNullOrEmpty(lic.actdate))
				{
					// dayspassed is only ever raised and then written back. For example, a stored
					// 10 with 12 days elapsed becomes 12 and the config is regenerated, while a
					// stored 12 with 10 days elapsed stays 12.
					var dpcalc = DateTime.Now.Subtract(DateTime.Parse(lic.actdate));
					if (lic.dayspassed < dpcalc.Days)
					{
						lic.dayspassed = dpcalc.Days;
						var licjson = JSON.Instance.ToJSON(lic);
						yield return StartCoroutine(CTools.GenerateConfig(licjson));
					}

					// The check passes while dayspassed is at most 365. Without an activation date
					// it always passes.
					avadhiok = lic.dayspassed <= 365;
				}
				else
				{
					avadhiok = true;
				}

				if (!avadhiok)
				{
					new MobileNativeMessage(string.Empty, "Your subscription expired. Please contact Gallarel 3D Support.");
					yield break;
				}

				// A trial license skips the device and end-date checks and goes straight to the
				// wizard.
				if ("trial" == lic.product)
				{			
					SendMessage("ShowWizardDialog");	
					yield break;
				}
				
				var actuid = CTools.GetUniqueId();
				// When the stored id has the "ANDROID_" prefix, the local id gets the same prefix
				// before the comparison. For example, a local "abc" compared with a stored
				// "ANDROID_abc" is compared as "ANDROID_abc".
				if (lic.macid.StartsWith("ANDROID_"))
				{
					actuid = actuid.Insert(0, "ANDROID_");	
				}

				if(lic.macid == actuid)
				{
					// An empty end date counts as expired.
					if (string.IsNullOrEmpty(lic.edate))
					{
						new MobileNativeMessage(string.Empty, "Subscription is expired for " + lic.username);
						guihandler.ShowLoginDialog();	
						yield break;
					}

					var edate = DateTime.Parse(lic.edate);
					// A negative CompareTo result means the end date lies before the current time.
					if (edate.CompareTo(DateTime.Now) < 0)
					{
						var msg = string.Format("Subscription expired for {0}", lic.username);
						new MobileNativeMessage(string.Empty, msg);
						guihandler.ShowLoginDialog();
						yield break;	
					}

					guihandler.EnableBar(EnumBars.LEFT_BAR, true);
					SendMessage("ShowWizardDialog");
				}
				else
				{
					guihandler.ShowLoginDialog();
					yield break;	
				}
			}
			else
			{
				guihandler.ShowLoginDialog();
				yield break;
			}
		}
		else
		{
			guihandler.ShowLoginDialog();
			yield break;
		}
		
		yield return null;
	}

	void resetCameraPos()
	{
		var maincam = CTools.GetMainCamera();
		if(maincam != null)
		{
			maincam.nearClipPlane = 0.3f;	// HARDCODED
			maincam.fieldOfView = 60;	// HARDCODED
			maincam.transform.localPosition = new Vector3(0,1,-8.2f);
			maincam.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Removes every component of the given type from the named object, one per frame. After each
	/// DestroyImmediate it waits a frame and queries again, so several instances all go. If the
	/// object is missing, it does nothing. Callers yield on it through StartCoroutine so they
	/// continue only after the removal.
	/// </summary>
	public static IEnumerator DestroyComponent(string object_name, Type type)
	{
		var go = GameObject.Find(object_name);
		if(go != null)
		{
			var other = go.GetComponent(type);
			while (other != null) 
			{
				DestroyImmediate (other);
				yield return null;
				other = go.GetComponent(type);
			}
		}	
	}

	/// <summary>
	/// Loads the project at the given path and, when a project results, instantiates all of its
	/// objects and rewinds to step 0. PlayerStarted is set even when the load produced no project.
	/// </summary>
	IEnumerator OpenProject(string tubpath)
	{
		ProjectAssetBundleUrl = tubpath;
		ProjectAssetBundleUrl = ProjectAssetBundleUrl.Replace(".tub", ".unity3d");

		yield return StartCoroutine (ProjectManager.LoadProject (tubpath));

		project = ProjectManager.CurrentProject;
		if (project)
		{
			yield return StartCoroutine (project.LoadAllObjects ());
			mCurrentStep = 0;
		}
		else 
		{
			Debug.LogError ("CurrentProject is NULL!");
		}

		PlayerStarted = true;

		yield return null;
	}

	#region MAIN ITEMS

	#region PROJECT LOADING

	/// <summary>
	/// Load3D, LoadInSBS and OnClicked_GalleryItem treat a non-null value as a sign that a project
	/// bundle is open; OnClicked_GalleryItem clears it.
	/// </summary>
	public static AssetBundle ProjectAssetBundle = null;

	private SubjectsDownloader 	sd;
	private bool				isInitialize = false;
	
	#endregion 	

	#region MENU

	private string[] 	titlesArray;

	private CProject project;

	/// <summary>
	/// Index into project.StepList; NavigateUp and NavigateDown keep it within 0 to StepsCount-1.
	/// </summary>
	public int mCurrentStep = 0;

	private bool PlayerStarted = false;

	public GUISkin 	myGUISkin;
	private AssetDownloader ad;
	#endregion  


	#region TOPBAR
	#endregion 

	/// <summary>
	/// Any exception, such as one from a null list or entry, is logged and swallowed, and entries
	/// after the failing one keep their old state.
	/// </summary>
	private void enable_skyboxes(bool flag)
	{
		try
		{
			foreach(var go in skyboxes) 
			{
				go.SetActive(flag);	
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);	
		}
	}

	private IEnumerator DelayedAndroidScreenFix()
	{
		yield return new WaitForSeconds(1);
	}

	private GameObject currentVisibleObject = null;
	private bool isInARView = false;
	private bool toggleValue = false;

	public static GUIController Instance;

	public CMainController mainController;
	public CPainter painter;
	public TouchOrbit AnalyzingZoomer;
	public CBoundingBoxController boundingBoxController;

	public List<GameObject> skyboxes;

	public Vector3 cameraInitialPan;
	public Vector3 cameraInitialEulerAngles;

	/// <summary>
	/// true switches from 3D to AR. It hides the main camera and light, parents the marker under
	/// the image target so it follows tracking, and freezes orbit and touch control. false reverses
	/// this and shows the marker's renderers and colliders again. Only the true branch sets
	/// selectedMode; callers of false set the mode themselves.
	/// </summary>
	void EnableARCam(bool flag)
	{
		if(flag) {	// 3D->AR
			
			mainController.ClearTitles();
			mainCamera.enabled = false;

			MainCamDirLight.SetActive(false);

			ARShadowBase.SetActive(true);

			markerObject.parent = imageTarget;
			ARCamera.gameObject.SetActive(true);
			
			imageTarget.gameObject.SetActive(true);
	
			var obj = IOManager.GetInstantiatedObject(ProjectManager.CurrentProject.StepList[0].Items[0].ItemId);
		
			isInARView = true;

			DrawVectorLine.Instance.OnModelUnloaded();
		
			selectedMode = EnumSelectionMode.ARMode;
			opMode = OperationMode.ARPLAYER;
	
			enable_skyboxes(false);
			
			SetActiveFromMainCamera(typeof(TouchController), false);
			
			// Lets the next OnFinishedAllOrders give the controls back once playback ends.
			enableMenuController = true;
			
			tbOrbit.Freeze(true);
		}
		else	// AR->3D
		{
			markerObject.parent = null;
			
			// Changing the parent keeps the world scale, so the local scale is reset to one once
			// the marker is detached from the image target.
			markerObject.localScale = Vector3.one;
			imageTarget.gameObject.SetActive(false);
			
			CTools.FreezeDragOrbit(ARCamera.gameObject, true);
			ARCamera.gameObject.SetActive(false);
			
			// Hides the background camera clone left by AR, if there is one.
			var bgm = GameObject.Find("/BackgroundCamera(Clone)");
			if(bgm) {
				bgm.SetActive(false);
			}
			
			MakeObjectVisible(true);
			
			mainCamera.enabled = true;
			
			MainCamDirLight.SetActive(true);

			ARShadowBase.SetActive(false);

			enable_skyboxes(true);
			SetActiveFromMainCamera(typeof(TouchController), true);

			isInARView = false;
		}
	}

	void MakeObjectVisible(bool flag)
	{
		// The true argument also collects components on inactive children, so hidden parts are
		// switched too.
		Renderer[] renderers = markerObject.gameObject.GetComponentsInChildren<Renderer>(true);
		Collider[] colliders = markerObject.gameObject.GetComponentsInChildren<Collider>(true);
			
		foreach (Renderer rd in renderers)
		{
			rd.enabled = flag;   
		}

		foreach (Collider cl in colliders)
		{
			cl.enabled = flag;
		}
	}

	IEnumerator LoadAR(string param)
	{
		// Already in AR or stereo, so there is nothing to do.
		if (selectedMode == EnumSelectionMode.SBSMode ||
			selectedMode == EnumSelectionMode.ARMode) yield break;

		EnableARCam(true);
	
		yield return null;
	}

	/// <summary>
	/// Returns the orbit camera to the pan and angles set in the inspector and clears any user
	/// panning.
	/// </summary>
	public void ReinitializeCameraDragOrbit()
	{
		tbOrbit.InitTo(cameraInitialPan, cameraInitialEulerAngles);
		tbOrbit.ResetPanning();
	}

	IEnumerator LoadInSBS(string name)
	{
		string bundlefile = "file://" + ContentDir + name + ".tub";

		if(this.selectedMode != EnumSelectionMode.HDMode && ProjectAssetBundle != null)
		{
			ProjectManager.CloseProject();
			yield return StartCoroutine(DestroyComponent(Constants.MAINCAM_NAME, typeof(ARPreview)));
		}

		AssetBundleManager.UnloadAllObjects(true);
		DrawVectorLine.Instance.OnModelUnloaded();

		LanguageManager.Instance.LoadModelResources(name);

		isInARView = false;
		
		var maincam = CTools.GetMainCamera();
		if (maincam != null)
		{
			var tc = maincam.gameObject.GetComponent<TouchController>();
			if(tc != null) tc.enabled = false;
		}

		maincam_cullingmask = maincam.cullingMask;
		// Nothing renders while the project loads. The saved mask is restored by
		// OnFinishedAllOrders, or by Load3D when loading fails.
		maincam.cullingMask = 0;
		
		selectedMode = EnumSelectionMode.SBSMode;
		opMode = OperationMode.DTPLAYER;	
	
		yield return StartCoroutine(this.OpenProject(bundlefile));
	
		LoadPreview.DT_Preview();

		enableMenuController = false;
		
		yield return null;
	}

	/// <summary>
	/// Loads the named project in 3D. Coming from AR with a bundle open, it only switches the
	/// cameras back without reloading. Otherwise it unloads any surgical model, closes the previous
	/// project unless coming from HDMode, blanks the camera, opens the project and starts the
	/// preview.
	/// </summary>
	IEnumerator Load3D(string name)
	{
		if(selectedMode == EnumSelectionMode.SBSMode) yield break;

		if (selectedMode == EnumSelectionMode.ARMode)
		{
			if (ProjectAssetBundle != null)
			{
				EnableARCam(false);
				
				selectedMode = EnumSelectionMode.ThreeDMode;
				opMode = OperationMode.DTPLAYER;
				
				enableMenuController = true;
				tbOrbit.Freeze(false);
				
				yield break;
			}
		}

		INTERACTIVE_MODEL = true;

		btnReplay.SetActive(false);
		// The quiz button shows only when QUIZ_EXISTS is set.
		btnQuiz.SetActive (QUIZ_EXISTS);
		if (!string.IsNullOrEmpty(CurrentSurgicalModel))
		{
			yield return StartCoroutine(UnloadCurrentModel());
		}
		CurrentSurgicalModel = string.Empty;

		MsgBoxController.Instance.DisplayMessageBox("Please wait while preparing 3D object...", 0f, false);

		var bundlefile = "file://" + ContentDir + name + ".tub";
		
		if(selectedMode != EnumSelectionMode.HDMode && ProjectAssetBundle != null)
		{
			ProjectManager.CloseProject();
			yield return StartCoroutine(DestroyComponent(Constants.MAINCAM_NAME, typeof(ARPreview)));
			yield return StartCoroutine(DestroyComponent(Constants.MAINCAM_NAME, typeof(DTPreview)));

			if(mainController.enabled)
			{
				mainController.DisableAll();
				mainController.enabled = false;	
			}
		}

		AssetBundleManager.UnloadAllObjects(true);
		DrawVectorLine.Instance.OnModelUnloaded();

		LanguageManager.Instance.LoadModelResources(name);

		isInARView = false;

		var maincam = CTools.GetMainCamera();
		if (maincam != null)
		{
			var tc = maincam.gameObject.GetComponent<TouchController>();
			if(tc != null) tc.enabled = false;
		}

		maincam_cullingmask = maincam.cullingMask;
		maincam.cullingMask = 0;
		
		ReinitializeCameraDragOrbit();
		enable_skyboxes(true);
		
		selectedMode = EnumSelectionMode.ThreeDMode;
		opMode = OperationMode.DTPLAYER;	
	
		yield return StartCoroutine(this.OpenProject(bundlefile));
		// OnFinishedAllOrders will not run without a project, so the culling mask is restored here
		// before stopping.
		if (ProjectManager.CurrentProject == null) 
		{
			maincam.cullingMask = maincam_cullingmask;
			yield break;
		}
		
		LoadPreview.DT_Preview();

		// Lets OnFinishedAllOrders re-enable the main controller and panels when playback ends.
		enableMenuController = true;
		
		yield return null;
	}
	
	#region POSTACTIONS
	#endregion
	
	private AudioClip prefixAudioClip = null;
	private bool playPrefixVideo = false;

	public GameObject ARShadowBase;
	public GameObject MainCamDirLight;

	public Material sbsMat;

	[HideInInspector]
	public GameObject analyzingObject;

	public Dictionary<string, AnimationClip> animClips;

	private int master_cullingmask_maincam = 0;

	private bool avadhiok = false;

	private bool start_finished = false;

	private GameObject bakCam = null;

	#region FONTSIZE

	#endregion

	#region SPECIALTIES

	#endregion

	#region Patient Options
	#endregion

	public bool IsAnimatedModel = false;

	public TBDragOrbit tbOrbit = null;

	public Skybox mainSkybox = null;

	public GUIText levelLoadProgress;

	public Material StereoMaterial;
	
	void OnGUI() 
	{
		// While a level-load operation is referenced, its 0 to 1 progress drives the message box
		// bar on every GUI event.
		if(asyncLevelLoader != null) {
			MsgBoxController.Instance.SetProgressValue(asyncLevelLoader.progress);
		}
	}

	private AsyncOperation asyncLevelLoader = null;

	#region MODELS RELATED

	/// <summary>
	/// In AR with a bundle open, this first returns to 3D and forgets the bundle, so the later
	/// Load3D call does a full reload instead of only a camera switch.
	/// </summary>
	private void OnClicked_GalleryItem(string targetName)
	{
		if(selectedMode == EnumSelectionMode.ARMode)
		{
			if (ProjectAssetBundle != null)
			{
				EnableARCam(false);
				
				selectedMode = EnumSelectionMode.ThreeDMode;
				opMode = OperationMode.DTPLAYER;
				
				enableMenuController = true;
				tbOrbit.Freeze(false);

				ProjectAssetBundle = null;
				ProjectAssetBundleUrl = string.Empty;
			}
		}
		SelectedTextureName = targetName;
		// Invoke with zero delay runs OnClicked_RB_3D later, not inside this call. The mode is
		// ThreeDMode by then, so that method goes on to OnModelVersionSelected.
		Invoke("OnClicked_RB_3D", 0f);
	}

	private void DumpModels(JModels models)
	{
		for(int i = 0; i< models.models.Length; i++)
		{
			var model = models.models[i];
			Dump(model);
		}
	}

	private void Dump(JModelInfo model)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("ModelID: {0}, Title: {1}, Version: {2}, Path: {3}, THUMB: {4}",
			model.model_id,
			model.model_title,
			model.model_version_no,
			model.model_path_ar,
			model.thumb_path);
		
		Debug.LogWarning(sb.ToString());
	}
	
	public bool NewModelsDownloaded = false;
	
	#endregion

	/// <summary>
	/// Hides the panels, closes the AR preview if in AR, records the version and closes the current
	/// project before loading again.
	/// </summary>
	private void OnModelVersionSelected(string version)
	{
		DisableBars();

		if(this.selectedMode == EnumSelectionMode.ARMode)
		{
			LoadPreview.Close_AR_Preview();
		}
		SelectedVersion = version;
		ProjectManager.CloseProject();
		LoadSelectedVersionModel();
	}

	private void OnVersionDlgCancelled()
	{
		print ("OnVersionDlgCancelled");
	}

	public Texture2D defaultGalleryImage = null;

	private void LoadSelectedVersionModel()
	{
		// Puts back the full mask first; Load3D then saves it into maincam_cullingmask and sets
		// the live mask to 0.
		mainCamera.cullingMask = master_cullingmask_maincam;
		StartCoroutine(Load3D(SelectedTextureName));
	}

	void OnClicked_RB_3D()
	{
		AskHaveMarkerOrNot = true;
		show_gui_option = show_matching = true;
		show_3d_option = true;
		
		if(this.selectedMode == EnumSelectionMode.ARMode)
		{
			if (ProjectAssetBundle != null)
			{
				StartCoroutine(Load3D(SelectedTextureName));
				return;
			}
		}

		OnModelVersionSelected("low");
	}
	
	/// <summary>
	/// The answer itself is not consulted; any answer clears the question flag and retries AR after
	/// 0.2 seconds.
	/// </summary>
	private void MarkerCheckHandler(bool havemarker)
	{
		AskHaveMarkerOrNot = false;
		Invoke("OnClicked_RB_AR", 0.2f);
	}

	void OnClicked_RB_AR()
	{
		// Rotation is set and titles are turned off before the marker question, so they apply even
		// when this call stops at the question.
		if (CheckInteractivityLock()) return;

		mainController.activeAction = CMainController.ActionMode.ROTATE;
		mainController.EnableTitles(false);
		
		if(AskHaveMarkerOrNot)
		{
			return;
		}
		ContinueAR();
	}
	
	void ContinueAR()
	{
		show_gui_option = true;
		show_matching = false;
		show_3d_option = true;

		// AR needs a connected webcam; without one only a message is shown.
		if (!CTools.WebcamConnected())
		{
			new MobileNativeMessage(string.Empty, "Camera is required for AR mode to function.");	
		}
		else
		{
			StartCoroutine(LoadAR(SelectedTextureName));
		}
	}

	/// <summary>
	/// Toggles drawing mode. The camera orbit is frozen exactly while the painter is enabled, and
	/// leaving drawing mode brings the panels back with the right panel kept hidden for
	/// non-interactive models.
	/// </summary>
	public void OnClicked_RB_Draw()
	{
		if (CheckInteractivityLock()) return;
		if (CheckAnimatedModel()) return;
	
		if(this.selectedMode == EnumSelectionMode.ARMode)
		{
			MsgBoxController.Instance.DisplayMessageBox("This feature is not available in AR mode!\nSwitch to 3D mode and try again.");
			return;
		}

		painter.enabled = !painter.enabled;

		IsInDrawingMode = painter.enabled;
		if(IsInDrawingMode)
		{
			CanvasManager.Instance.HidePanelsCanvas();
			CanvasManager.Instance.ShowDrawCanvas();
		}
		else
		{
			CanvasManager.Instance.HideDrawCanvas();
			CanvasManager.Instance.ShowPanelsCanvas();
			if (!INTERACTIVE_MODEL) CanvasManager.Instance.EnableRightPanel(false);	
		}

		tbOrbit.Freeze(IsInDrawingMode);
	}

	public bool IsInDrawingMode = false;

	/// <summary>
	/// Returns true when the caller should stop. When the lock is on, it also opens the product
	/// info canvas and records that it was shown.
	/// </summary>
	public bool CheckInteractivityLock()
	{
		if (FULL_ACCESS) return false;

		if (InteractivityLocked)
		{
			CanvasManager.Instance.ShowProductInfoCanvas();	
			CElabController.Instance.ProductInfoShown = true;
		}
		return InteractivityLocked;
	}

	public bool CheckAnimatedModel()
	{
		if (IsAnimatedModel)
		{
			MsgBoxController.Instance.DisplayMessageBox("Cannot perform this action on\nAnimated Object!");
			return true;
		}
		return false;
	}

	void OnClicked_SuggestUs()
	{
		CanvasManager.Instance.WynkClosePanelsCanvas();
		CanvasManager.Instance.ShowFeedbackCanvas();
		FeedbackController.Instance.SetActionType(1, "Feed Back");
		// The handler unsubscribes itself when the dialog closes, so each open runs it once.
		FeedbackController.Instance.OnClosedDialog += OnClosed_SuggestUs;
	}

	void OnClosed_SuggestUs()
	{
		FeedbackController.Instance.OnClosedDialog -= OnClosed_SuggestUs;
		CanvasManager.Instance.WynkOpenPanelsCanvas();
	}

	private void OnClicked_BB_Peel()
	{
		if (CheckAnimatedModel()) return;

		HelpPanelController.Instance.ShowTouchDragHelp("tag_peeling");
		mainController.activeAction = CMainController.ActionMode.PEEL;
	}

	void OnClicked_BB_Peel_undo()
	{
		if (CheckAnimatedModel()) return;
		
		mainController.SendMessage("UndoPeel");
	}

	/// <summary>
	/// Resets the model in stages 0.2 seconds apart: it unhides all parts, restores opacity, clears
	/// titles, lines and bounding boxes, implodes, and then resets the camera. Rotation is selected
	/// only when not drawing, so an active drawing session keeps its mode.
	/// </summary>
	IEnumerator OnClicked_BB_Reset()
	{		
		if (CheckAnimatedModel()) yield break;
	
		AudioManager.PlayOneShot(AudioThemes.GetAudioClip(AudioThemes.EnumAudioType.Reset));

		yield return StartCoroutine(CStore.UnhideAll());
		
		yield return new WaitForSeconds(0.2f);
		
		// The opacity component is added for a one-off reset and destroyed two seconds later in
		// DelayedDestroy; one left from an earlier click goes first.
		DelayedDestroy();
		this.opacity = gameObject.AddComponent<COpacity>();
		this.opacity.MakeAllOpaque();
										
		Invoke("DelayedDestroy", 2);
		
		yield return new WaitForSeconds(0.2f);
		
		mainController.ClearTitles();

		DrawVectorLine.Instance.ClearAll();

		CBoundingBoxController.ClearAllBoundingBoxes();
		mainController.SendMessage("OnImplode");
		
		yield return new WaitForSeconds(0.2f);
		
		if (!IsInDrawingMode)
		{
			mainController.activeAction = CMainController.ActionMode.ROTATE;
		}

		ReinitializeCameraDragOrbit();

		yield return null;
	}

	private void OnClicked_BB_Titles()
	{
		if (CheckAnimatedModel()) return;

		if(this.selectedMode != EnumSelectionMode.ARMode)
		{
			if (!mainController.exploded)
			{
				HelpPanelController.Instance.ShowTouchDragHelp("tag_title");
				mainController.activeAction = CMainController.ActionMode.TITLES;
			}
			else
			{
				MsgBoxController.Instance.DisplayMessageBox("Titles will not work on exploded model.");
				mainController.activeAction = CMainController.ActionMode.ROTATE;
				// A ToggleGroup with allowSwitchOff false will not let its last active toggle turn
				// off, so switching off is allowed only for the moment the toggle is cleared.
				RightPanelScrollViewToggleGroup.allowSwitchOff = true;
				tglTitles.isOn = false;
				RightPanelScrollViewToggleGroup.allowSwitchOff = false;
			}

		}
		else
		{
			MsgBoxController.Instance.DisplayMessageBox("This feature is not available in AR mode!");
			mainController.activeAction = CMainController.ActionMode.ROTATE;
			RightPanelScrollViewToggleGroup.allowSwitchOff = true;
			tglTitles.isOn = false;
			RightPanelScrollViewToggleGroup.allowSwitchOff = false;
		}
	}

	void OnClicked_BB_ClearTitles()
	{
		if (CheckAnimatedModel()) return;
		
		mainController.activeAction = CMainController.ActionMode.CLEARTITLES;
	}

	private IEnumerator match_objects()
	{
		yield return null;
	}
	
	private COpacity opacity = null;

	void OnClicked_BB_Glassy()
	{
		if (CheckAnimatedModel()) return;
		
		HelpPanelController.Instance.ShowTouchHelp("tag_glassy");
		mainController.activeAction = CMainController.ActionMode.TRANSPARENT;
	}
	
	/// <summary>
	/// Same opacity reset as in OnClicked_BB_Reset: any earlier COpacity is removed, a new one
	/// makes everything opaque, and it is removed two seconds later.
	/// </summary>
	void OnClicked_BB_Glassy_undo()
	{
		if (CheckAnimatedModel()) return;
		
		DelayedDestroy();
		this.opacity = gameObject.AddComponent<COpacity>();
		this.opacity.MakeAllOpaque();
		
		Invoke("DelayedDestroy", 2);
	}

	/// <summary>
	/// Used both directly and through Invoke; it does nothing when no opacity component exists.
	/// </summary>
	void DelayedDestroy()
	{
		if(opacity != null)
			Destroy(opacity);
	}
	
	void OnClicked_BB_Explode()
	{
		if (CheckAnimatedModel()) return;
		
		mainController.SendMessage("OnExplode");
	}

	void OnClicked_BB_Implode()
	{
		if (CheckAnimatedModel()) return;
		
		mainController.SendMessage("OnImplode");
	}

	void OnClicked_BB_Hide()
	{
		if (CheckAnimatedModel()) return;
		HelpPanelController.Instance.ShowTouchHelp("tag_hide");
		mainController.activeAction = CMainController.ActionMode.HIDE;
	}
	
	void OnClicked_BB_Unhide()
	{
		if (CheckAnimatedModel()) return;
		
		AudioManager.PlayOneShot(AudioThemes.GetAudioClip(AudioThemes.EnumAudioType.Hide_u));
		
		// CStore.Unhide runs only when there is hiding data with at least one entry.
		if (CStore.HidingData != null)
		{
			if(CStore.HidingData.Count > 0)
			{
				AudioManager.PlayOneShot(AudioThemes.GetAudioClip(AudioThemes.EnumAudioType.Hide_u));
				CStore.Unhide();
			}
		}
	}

	void OnClicked_BB_Analyze()
	{
		if (CheckAnimatedModel()) return;
		
		HelpPanelController.Instance.ShowTouchHelp("tag_analyze");
		if(this.selectedMode != EnumSelectionMode.ARMode)
		{
			mainController.activeAction = CMainController.ActionMode.ANALYZE;
		}
		else
		{
			MsgBoxController.Instance.DisplayMessageBox("This feature is not available in AR mode!");
			mainController.activeAction = CMainController.ActionMode.ROTATE;
			RightPanelScrollViewToggleGroup.allowSwitchOff = true;
			tglAnalyze.isOn = false;
			RightPanelScrollViewToggleGroup.allowSwitchOff = false;
		}
	}

	void OnClicked_BB_Rotate()
	{
		mainController.activeAction = CMainController.ActionMode.ROTATE;
	}
	
	void OnClicked_BB_Highlight()
	{
		if (CheckAnimatedModel()) return;
		
		HelpPanelController.Instance.ShowTouchHelp("tag_highlight");
		mainController.activeAction = CMainController.ActionMode.HIGHLIGHT;
	}
	
	void OnClicked_BB_Highlight_undo()
	{
		if (CheckAnimatedModel()) return;
		
		CBoundingBoxController.ClearAllBoundingBoxes();
	}

	void OnQuality_Beautiful()
	{
		// These handlers pass fixed quality level names to CTools.SetQualitySetting.
		CTools.SetQualitySetting("Beautiful");
	}

	void OnQuality_Fantastic()
	{
		CTools.SetQualitySetting("Fantastic");
	}

	void OnQuality_Fast()
	{
		CTools.SetQualitySetting("Fast");
	}

	void OnQuality_Fastest()
	{
		CTools.SetQualitySetting("Fastest");
	}

	void OnQuality_Good()
	{
		CTools.SetQualitySetting("Good");
	}

	void OnQuality_Simple()
	{
		CTools.SetQualitySetting("Simple");
	}

	#region CM_CALLBACKS

	#region RIGHT PANEL

	/// <summary>
	/// The live mask saved by Load3D and LoadInSBS just before they zero it. It is restored when
	/// loading fails or in OnFinishedAllOrders.
	/// </summary>
	private int maincam_cullingmask = 0;
	private int guicam_cullingmask = 0;

	private GameObject fadeobj = null;

	/// <summary>
	/// Finds the iTween camera fade object, creating one when none exists. It logs and returns if
	/// neither works, and otherwise moves the object to the named layer.
	/// </summary>
	void SetFadeObjectLayer(string layer)
	{
		if(fadeobj == null) {
			fadeobj = GameObject.Find("/iTween Camera Fade");
		}
		
		if(fadeobj == null) {
			fadeobj = iTween.CameraFadeAdd();
		}
		
		if(fadeobj == null) {
			Debug.LogError("Failed to find and/or create iTween Camera Fade Object!");
			return;
		}
		
		fadeobj.layer = LayerMask.NameToLayer(layer);
	}
	
	#endregion

	#region MODEL_SELECTED
	
	#endregion  

	void SetBars(bool flag)
	{
		guihandler.EnableBar(EnumBars.BOTTOM_BAR, flag);
		guihandler.EnableBar(EnumBars.LEFT_BAR, flag);
		guihandler.EnableBar(EnumBars.RIGHT_BAR, flag);
		guihandler.EnableBar(EnumBars.TOP_BAR, flag);
	}

	private void DisableBars()
	{
		CanvasManager.Instance.HidePanelsCanvas();
	}

	private void EnableBars()
	{
		CanvasManager.Instance.ShowPanelsCanvas();
	}

	[HideInInspector]
	public EnumSelectionMode lastMode;

	/// <summary>
	/// Stereo starts only when unlocked, permitted and in ThreeDMode; a refused mode switches the
	/// left toggles back. When no stereo type has been chosen yet, the panels are hidden and the
	/// type picker appears. The type buttons then continue to ContinueSBS.
	/// </summary>
	void start_stereo_sbs()
	{
		if (CheckInteractivityLock()) return;

		if (!CAccountManager.HasPermission(CAccountManager.EnumPermissions.SBS))
		{
			MsgBoxController.Instance.DisplayMessageBox(Constants.NO_PERMISSION_MSG);
			return;
		}

		if(selectedMode != EnumSelectionMode.ThreeDMode)
		{
			MsgBoxController.Instance.DisplayMessageBox("This feature is not available in AR mode!\nSwitch to 3D mode and try again.");
			LeftPanelScrollViewToggleGroup.allowSwitchOff = true;
			tglSBSView.isOn = false;
			tglARView.isOn = true;
			LeftPanelScrollViewToggleGroup.allowSwitchOff = false;
			return;
		}

		ReinitializeCameraDragOrbit();
		
		if (sbsType == -1)
		{
			CanvasManager.Instance.HidePanelsCanvas();
			CanvasManager.Instance.ShowSBSTypeCanvas();
			return;
		}
	}

	public void OnClick_SBSType_Anaglyph()
	{
		CanvasManager.Instance.HideSBSTypeCanvas();
		sbsType = 0;
		SendMessage("ContinueSBS");
	}

	/// <summary>
	/// 3D TV shows a help canvas first, which calls ContinueSBS by name afterwards.
	/// </summary>
	public void OnClick_SBSType_3DTV()
	{
		CanvasManager.Instance.HideSBSTypeCanvas();
		sbsType = 1;
		SBSHelpController.Instance.callbackTarget = this;
		SBSHelpController.Instance.callbackMethod = "ContinueSBS";
		CanvasManager.Instance.ShowSBSHelpCanvas();
	}

	/// <summary>
	/// Prefers CTools.GetMainCamera and falls back to a lookup by name. It replaces bakCam with a
	/// fresh copy of the current camera so stop_stereo_sbs can restore these exact settings, and it
	/// remembers lastMode for the return.
	/// </summary>
	void ContinueSBS()
	{
		GameObject maincamgo = null;
		var maincam = CTools.GetMainCamera();
		if(maincam != null)
		{
			maincamgo = maincam.gameObject;
		}
		else
		{
			maincamgo = GameObject.Find(Constants.MAINCAM_NAME);
		}
		
		if(maincamgo == null) return;
		
		if(bakCam) 
		{
			GameObject.Destroy(bakCam);
		}
		
		bakCam = new GameObject("__BAK_CAM", typeof(Camera));
		bakCam.camera.CopyFrom(maincamgo.camera);
		bakCam.SetActive(false);	//hidden
			
		mainController.activeAction = CMainController.ActionMode.ROTATE;
		
		lastMode = selectedMode;
		selectedMode = EnumSelectionMode.SBSMode;
		
		DisableBars();
	}
	
	void DelayEnableDragOrbit()
	{
		tbOrbit.Freeze(false);
	}
	
	/// <summary>
	/// sbsType is reset before the mode check, so even a call outside stereo clears the chosen
	/// type. Inside stereo it copies the camera back from bakCam, removes children added to the
	/// camera, restores the full mask and controls, and returns to lastMode.
	/// </summary>
	void stop_stereo_sbs()
	{
		sbsType = -1;

		if(selectedMode != EnumSelectionMode.SBSMode) return;
		
		GameObject maincamgo = null;
		var maincam = CTools.GetMainCamera();
		if(maincam != null)
		{
			maincamgo = maincam.gameObject;
		}
		else
		{
			maincamgo = GameObject.Find(Constants.MAINCAM_NAME);
		}
		
		if(maincamgo == null) return;
		
		maincamgo.camera.CopyFrom(bakCam.camera);
		
		DestroyChilds(maincamgo, destroyChildsExclusion);

		if(maincam != null)
		{
			maincam.enabled = true;
			maincam.cullingMask = master_cullingmask_maincam;
			ReinitializeCameraDragOrbit();
		}
		 
		if(CMouseLimit.Instance.IsLimiting)
		{
			CMouseLimit.Instance.StopMouseLimit();	
		}
		
		EnableBars();		
		CanvasManager.Instance.HideAnaglyphDepthCanvas();
		enableMenuController = true;
		selectedMode = lastMode;
		LeftPanelScrollViewToggleGroup.allowSwitchOff = true;
		tgl3dView.isOn = true;
		LeftPanelScrollViewToggleGroup.allowSwitchOff = false;
	}

	#endregion

	public string[] destroyChildsExclusion;

	/// <summary>
	/// Depth first: a child's own children are handled before the child. A name match spares only
	/// that child, so its descendants are still destroyed unless they match too. Destroy takes
	/// effect at the end of the frame, so childCount and the indexes stay stable during the loop.
	/// </summary>
	public void DestroyChilds(GameObject go, string[] exclusions)
	{
		for(int i = 0; i < go.transform.childCount; i++)
		{
			Transform child = go.transform.GetChild(i);
			if(child.childCount > 0)
			{
				DestroyChilds(child.gameObject, exclusions);
			}

			bool destroy = true;
			if(exclusions != null && exclusions.Length > 0)
			{
				foreach(string exclusion in exclusions)
				{
					if(child.gameObject.name == exclusion)
					{
						destroy = false;
						break;
					}
				}
			}

			if(destroy)
			{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Enables or disables one MonoBehaviour of the given type on the main camera; it does nothing
	/// when the camera or the component is missing.
	/// </summary>
	public void SetActiveFromMainCamera(Type T, bool active)
	{
		var maincam = CTools.GetMainCamera();
		if(maincam != null)
		{
			var behaviour = maincam.gameObject.GetComponent(T) as MonoBehaviour;
			if(behaviour != null)
			{
				behaviour.enabled = active;
			}
		}
	}

	void goBack3DView()
	{
		isInARView = false;

		GameObject.Find("ARObject").transform.localPosition = new Vector3(0, 0, 0);
		GameObject.Find("ARObject").transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

		resetCameraPos();

		SetActiveFromMainCamera(typeof(TouchController), true);

		opMode = OperationMode.NONE;
	}

	void OnDisable()
	{
		AssetBundleManager.UnloadAllObjects(true);
	}

	public CBGMusicGUI bgmusicGUI = null;

	public void OnClicked_BGMusic()
	{
		bgmusicGUI._showUI = true;
	}

	[HideInInspector]
	public JLic	licInfo = null;

	private bool torchOn = false;
	private List<string> list_objects;
	private List<bool> list_toggles;
	
	private bool show_gui_option;
	private bool show_3d_option;
	private bool show_matching = false;

	public bool show_3d = false;

	public bool IsRunningInOpenGL = false;

	public bool isCapturing = false;

	private bool cursor_on = false;

	#region ui_events

	#endregion

	#region SFX

	#endregion	

	private void SetSelectedObject(Transform t)
	{
		mSelectedObject = t;
	}

	public Animator GetAnimator()
	{
		return null;
	}
	
	public CStep GetCurrentStep()
	{
		return project.StepList[mCurrentStep];
	}

	public CStep GetStep(int stepno)
	{
		return project.StepList[stepno];
	}

	/// <summary>
	/// Cancels every pending Invoke on this component, not only AutoplayOrders, so pending
	/// OnFinishedAllOrders and DelayedDestroy calls are dropped too. It then restarts at order 0
	/// with the orbit frozen.
	/// </summary>
	public void InitStep(int pStepIndex, int pDirection)
	{
		CancelInvoke("AutoplayOrders");
		CancelInvoke();
		triggerCount = 0;

		tbOrbit.Freeze(true);
	}
	
	/// <summary>
	/// Called with the index of the step being left, before mCurrentStep changes. The direction
	/// picks the neighbouring step, which is an empty CStep at either end or for direction 0. Only
	/// objects placed at order 0 in that step stay instantiated; all others are released.
	/// </summary>
	public void ClearStep(int pStepIndex, int pDirection)
	{
		try
		{
			iTween.Stop();
		}
		catch(Exception ex)
		{
			Debug.LogException(ex);	
		}

		LightManager.NormalizeAll();
		
		CStep prevStep = project.StepList[pStepIndex];


		CStep curStep = null;
		
		if (pDirection < 0)
		{
			if (pStepIndex - 1 < 0) curStep = new CStep();
			else curStep = project.StepList[pStepIndex-1];
		}
		else if (pDirection > 0)
		{
			if (pStepIndex + 1 < project.StepsCount) curStep = project.StepList[pStepIndex+1];
			else curStep = new CStep();
		}
		else
		{
			curStep = new CStep();
		}

		if (prevStep.BackgroundSound)
		{
			prevStep.BackgroundSound.Stop();
		}

		if (orderClip != null)
		{
			AudioManager.Stop(orderClip);
		}

		foreach (CItem prevItem in prevStep.Items)
		{
			CObject prevObj = null;
			
			if (!curStep.ExistsItem(prevItem.ItemId))
				prevObj = IOManager.ReleaseObject(prevItem.ItemId);
			else
			{
				// For example, item A at order 0 in both steps is kept in the scene, while item B
				// at order 2 in the next step is released and acquired again when order 2 plays.
				if (curStep.FindItem(prevItem.ItemId).OrderNo > 0)
				{
					prevObj = IOManager.ReleaseObject(prevItem.ItemId);
				}
				else
				{
					prevObj = IOManager.GetInstantiatedObject(prevItem.ItemId);
				}
			}

			if (prevObj != null)
			{
				// A released or kept video object also stops the main camera's audio source.
				if (prevObj.gameObject.name == "video_object")
				{
					var maincam = CTools.GetMainCamera();
					if (maincam != null)
					{
						maincam.audio.Stop();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Plays every item of the given step at order triggerCount. The background loop starts only at
	/// order 0, released objects are acquired again, and experiment objects start stepping. It then
	/// plays the order audio and camera tween and either schedules the next AutoplayOrders tick or,
	/// past MAX_ORDERNO, finishes playback after one second.
	/// </summary>
	public void PrepareStep(int pStepIndex, int pDirection)
	{
		var curStep = project.StepList[pStepIndex];

		if (triggerCount == 0)
		{
			if (curStep.BackgroundSound)
			{
				curStep.BackgroundSound.PlayLoop();
			}
		}

		if (this.opMode == OperationMode.DTPLAYER)
		{
			tbOrbit.Freeze(false);
		}
		
		int max_exp_steps = 0;

		List<CItem> items = curStep.FindItemsAtOrder(triggerCount);
	
		foreach (CItem item in items)
		{
			var obj = IOManager.GetInstantiatedObject(item.ItemId);
			if (obj == null) continue;

			if(CObjectManager.IsReleased(obj.gameObject))
			{
				CObjectManager.Acquire(obj.gameObject);	
			}

			SetSelectedObject(obj.gameObject.transform);

			if (obj.ObjectType == EnumObjectType.TEXT)
			{
				var ttftext = 
					obj.gameObject.GetComponent<TTFText>();
				if(ttftext != null)
				{
					ttftext.Text = item.Text;
					ttftext.Size = item.FontSize;
				}
			}
			
			if (obj.ObjectType == EnumObjectType.EXPERIMENT)
			{
				// A fresh experiment, still at step 0, is moved to its first step before it is
				// played.
				if (obj.CurExpStep == 0)
					obj.NextStep();
				expObj = obj;
				expStepping = true;

				max_exp_steps = obj.GetMaxSteps();
			}
			
			PlayItem(item, obj);
		}
		
		if (curStep.CharacterExists())
		{
			var characters = curStep.GetCharacters();
			foreach (CObject cObj in characters)
			{
				CCharController.Instance.PlayItem(triggerCount, cObj);
			}
		}

		// The second argument is the zero-based experiment sub-step, CurExpStep - 1, or -1 when no
		// experiment is running.
		StartCoroutine(PlayOrderAudio(mCurrentStep, expStepping ? expObj.CurExpStep - 1 : -1, triggerCount));
		
		MAX_ORDERNO = GetCurrentStep().OrderTable.Count + max_exp_steps;
		if(opMode != OperationMode.ARPLAYER)
		{
			// In AR the tracked marker sets the view, so the camera is tweened only in other
			// modes.
			StartCoroutine(TweenCamera(mCurrentStep, expStepping ? expObj.CurExpStep - 1 : -1, triggerCount));
		}

		if (MAX_ORDERNO >= triggerCount)
		{
			float wait_time = 0.0f;
			if(this.expStepping)
			{
				wait_time = OrderManager.Instance.GetOrderWaitTime(mCurrentStep, expObj.CurExpStep - 1, triggerCount);
				
				Invoke("AutoplayOrders", wait_time);
			}
			else
			{
				wait_time = OrderManager.Instance.GetOrderWaitTime(mCurrentStep, triggerCount);
				Invoke("AutoplayOrders", wait_time);
			}
		}
		else
		{
			MsgBoxController.Instance.SetProgressValue(1f);
			Invoke("OnFinishedAllOrders", 1.0f);
		}
	}
	
	/// <summary>
	/// Applies an item's position, rotation and scale, either directly or as tweens from its
	/// behaviour, and then its animations, sounds, video, explosion effect and light handling.
	/// StartBehaviorAnim and StopBehaviorAnim are reached by name on this GameObject through iTween
	/// callbacks.
	/// </summary>
	private void PlayItem(CItem item, CObject obj)
	{
		if (item.behavior.ContainsType(CBehavior.POSITION))
		{
			// When the start and end positions are equal, a ValueTo tween with no movement still
			// runs for PositionDuration, so the start and complete callbacks fire at the same
			// times as for a real move.
			if (item.behavior.FromPosition == item.behavior.ToPosition)
			{
 				obj.gameObject.transform.localPosition = item.behavior.FromPosition;

				iTween.ValueTo(obj.gameObject,
					iTween.Hash(
						"from", item.behavior.FromPosition,
						"to", item.behavior.ToPosition,
						"time", item.behavior.PositionDuration,
			     		"onstart", "StartBehaviorAnim",
						"onstarttarget", gameObject,
						"onstartparams", new System.Object[] { obj, item },
						"oncomplete", "StopBehaviorAnim",
						"oncompletetarget", gameObject,
						"oncompleteparams", new System.Object[] { obj, item },
						"onupdate", "DummyValueToCallBack",
						"onupdatetarget", gameObject
					));
			}
			else
			{
				obj.gameObject.transform.localPosition = item.behavior.FromPosition;

				iTween.MoveTo(obj.gameObject, iTween.Hash(
											  	"position", item.behavior.ToPosition,
												"time", item.behavior.PositionDuration,
												"easetype", item.behavior.Easing,
												"islocal", true,
												"onstart", "StartBehaviorAnim",
												"onstarttarget", gameObject,
												"onstartparams", new System.Object[] { obj, item },
												"oncomplete", "StopBehaviorAnim",
												"oncompletetarget", gameObject,
												"oncompleteparams", new System.Object[] { obj, item }));
			}
		}
		else
		{
			// Without a position behaviour, the item's stored position and scale are used as they
			// are.
			obj.gameObject.transform.localPosition = item.Position;
			obj.gameObject.transform.localScale = item.Scale;
		}

		if (item.behavior.ContainsType(CBehavior.ROTATION))
		{
			obj.gameObject.transform.localRotation = item.behavior.FromRotation;

			iTween.RotateTo(obj.gameObject, iTween.Hash("rotation", 
			                                           item.behavior.ToRotation.eulerAngles, "time", 
			                                           item.behavior.RotationDuration,
													   "islocal", true));
		}
		else
		{
			obj.gameObject.transform.localRotation = item.Rotation;
		}

		if (item.behavior.ContainsType(CBehavior.SCALE))
		{
			obj.gameObject.transform.localScale = item.behavior.FromScale;
		
			iTween.ScaleTo(obj.gameObject, iTween.Hash("scale", 
			                                          item.behavior.ToScale, 
			                                          "time", 
			                                          item.behavior.ScaleDuration));
		}
		else
		{
			obj.gameObject.transform.localScale = item.Scale;
		}
		
		if (item.HasCommonAnimation)
		{
			CAnimationStyle.ApplyAnimation(item.CommonAnimation, obj.gameObject.transform, item.CommonAnimation.Animationjson);
		}

		// An exit animation takes precedence over an entry animation, and an entry sound over an
		// exit sound, so at most one of each plays.
		if (item.HasExitAnimation)
		{
			CAnimationStyle.ApplyAnimation(item.ExitAnimation, obj.gameObject.transform, item.ExitAnimation.Animationjson);
		}
		else if (item.HasEntryAnimation)
		{
			CAnimationStyle.ApplyAnimation(item.EntryAnimation, obj.gameObject.transform, item.EntryAnimation.Animationjson);
		}
		
		if (item.EntrySound)
		{
			item.EntrySound.PlayOneShot(obj.gameObject.transform);
		}
		else if (item.ExitSound)
		{
			item.ExitSound.PlayOneShot(obj.gameObject.transform);
		}
		
		if (item.IsVideoItem())
		{
			item.PlayVideo();
		}
		
		// An explosive item's own mesh is hidden and its FX_object particles play. Assets whose id
		// starts with "AR_" play only in the AR player. AssetId needs at least three characters
		// for Substring(0, 3).
		if (obj.ObjectType == EnumObjectType.EXPLOSIVE)
		{
			if (!obj.gameObject.renderer.enabled) obj.gameObject.renderer.enabled = true;

			Transform fxobj = obj.gameObject.transform.FindChild("FX_object");

			ParticleSystem ps = fxobj.gameObject.GetComponent<ParticleSystem>();
			
			obj.gameObject.renderer.enabled = false;

			if (item.AssetId.Substring(0, 3) == "AR_")
			{
				if(opMode == OperationMode.ARPLAYER)
				{
					ps.Play();	
				}	
			}
			else
			{
				ps.Play();
			}
		}
		
		// A light carrier's renderer is hidden; in the AR player its Light is passed to
		// LightManager.ARifyLight.
		var lightobject = obj.gameObject.transform.FindChild("light_object");
		if(lightobject != null)
		{
			obj.gameObject.renderer.enabled = false;
			if(opMode == OperationMode.ARPLAYER)
			{
				LightManager.ARifyLight(lightobject.GetComponent<Light>());
			}
		}
	}

	/// <summary>
	/// Receives the onupdate calls of the zero-move ValueTo tween in PlayItem and does nothing.
	/// </summary>
	void DummyValueToCallBack(System.Object param) { }

	/// <summary>
	/// Reads the current step's order table. An order number past the end plays nothing, and -1 for
	/// the experiment step becomes index 0. Exceptions are logged so playback goes on.
	/// </summary>
	private IEnumerator PlayOrderAudio(int stepno, int expstepno, int orderno)
	{
		var ot = Instance.GetCurrentStep().OrderTable;
		if (ot != null && orderno < ot.Count)
		{
			try
			{
				var order = ot[orderno];
				if (order.HasAudio())
				{
					order.PlayAudio(expstepno != -1 ? expstepno : 0);
				}
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex);
			}
		}

		yield return null;
	}

	private IEnumerator TweenCamera(int stepno, int expstepno, int orderno)
	{
		// Orbit control is unfrozen again by PrepareStep in DTPLAYER mode or by
		// OnFinishedAllOrders.
		tbOrbit.Freeze(true); // disable user camera control, if any, during tween animation
		
		OrderManager.Instance.TweenCamera(stepno, expstepno, orderno);

		yield return null;
	}

	/// <summary>
	/// Stops the particle effects of "AR_" assets and hides light carriers in the current step,
	/// then normalizes all lights. Each item has its own try block, so one failure does not stop
	/// the rest.
	/// </summary>
	public void Turnoff_AR_PS_Objects()
	{
		foreach(var item in GetCurrentStep().Items)
		{
			try
			{
				var obj = IOManager.GetInstantiatedObject(item.ItemId);
				
				if (item.AssetId.Substring(0, 3) == "AR_")
				{
					var fxobj = obj.gameObject.transform.FindChild("FX_object");
					if(fxobj != null)
					{
						ParticleSystem ps = fxobj.gameObject.GetComponent<ParticleSystem>();
						if(ps != null && !ps.isStopped)
						{
							ps.Stop();
						}
					}
				}
				
				var lightobject = obj.gameObject.transform.FindChild("light_object");
				if(lightobject != null)
				{
					obj.gameObject.renderer.enabled = false;
				}
				
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
			}
		}	
		
		LightManager.NormalizeAll();
	}

	public void EnableLightGizmos(bool flag)
	{
		foreach(var item in GetCurrentStep().Items)
		{
			var obj = IOManager.GetInstantiatedObject(item.ItemId);
			if (!obj) continue;
			
			var lightobject = obj.gameObject.transform.FindChild("light_object");
			if(lightobject != null)
			{
				obj.gameObject.renderer.enabled = false;
			}
		}
	}

	public Transform GetSelectedObject()
	{
		return mSelectedObject;
	}

	public bool IsLightObject()
	{
		// Needs a selected object; PrepareStep sets one for each item it plays.
		return mSelectedObject.FindChild("light_object") != null;
	}
	
	public bool IsCharacter()
	{
		bool value = false;
		
		// True only for a valid humanoid avatar on the selected object's Animator.
		var anim = mSelectedObject.GetComponent<Animator>();
		if(anim != null && anim.avatar != null)
		{
			value = anim.avatar.isValid && anim.avatar.isHuman;	
		}
		
		return value;   
		
	}

	public bool IsGallarelCharacter()
	{
		return IsCharacter () && mSelectedObject.gameObject.name.StartsWith("gallarel");
	}

	public static string GetProjectDataFolder()
	{
		// Uses forward slashes, so "C:\proj" becomes "C:/proj".
		return Directory.GetCurrentDirectory().Replace("\\", "/"); 		
	}

	/// <summary>
	/// Timer tick scheduled by PrepareStep and OnTriggered. The order number is advanced only when
	/// no experiment is stepping, because experiment sub-steps share one order number. Each tick
	/// also adds 0.1 to the progress bar.
	/// </summary>
	public void AutoplayOrders()
	{
		if (!expStepping)
		triggerCount++;

		SendMessage("OnTriggered");
		
		MsgBoxController.Instance.AddProgressValue(0.1f);
	}

	/// <summary>
	/// An experiment that still has a next step plays that step's audio and camera and reschedules
	/// itself without calling PrepareStep. When it has run out, stepping ends, the order number
	/// advances and PrepareStep plays the next order.
	/// </summary>
	private void OnTriggered()
	{
		if (expStepping)
		{
			if (expObj.NextStep())
			{
				StartCoroutine(PlayOrderAudio(mCurrentStep, expObj.CurExpStep - 1, triggerCount));
				if(opMode != OperationMode.ARPLAYER)
				{
					StartCoroutine(TweenCamera(mCurrentStep, expObj.CurExpStep - 1, triggerCount));
				}
				Invoke("AutoplayOrders", OrderManager.Instance.GetOrderWaitTime(mCurrentStep, expObj.CurExpStep - 1, triggerCount));
				return;
			}
			else
			{
				expStepping = false;
				expObj = null;
				triggerCount++;
			}
		}
		
		PrepareStep(mCurrentStep, 0);
	}

	/// <summary>
	/// One-shot flag set by the load and AR paths and cleared by OnFinishedAllOrders, so controls
	/// are handed back once per load.
	/// </summary>
	private bool enableMenuController = false;

	private void OnFinishedAllOrders()
	{
		if (enableMenuController)
		{
			enableMenuController = false;
			
			mainController.enabled = true;
			
			mainController.activeAction = CMainController.ActionMode.ROTATE;
			
			CanvasManager.Instance.ShowPanelsCanvas();

			btnReplay.SetActive(!INTERACTIVE_MODEL);
			if (!INTERACTIVE_MODEL) btnQuiz.SetActive(false);

			MsgBoxController.Instance.CloseMessageBox();

			// Restores the culling mask that Load3D saved before blanking the camera.
			CTools.GetMainCamera().cullingMask = maincam_cullingmask;
		}

		// Outside AR the user gets orbit control back even when the flag was not set.
		if(opMode != OperationMode.ARPLAYER)
		{
			tbOrbit.Freeze(false);
		}
	}

	/// <summary>
	/// Plays the peel clip on the first item of the first step, queuing it behind any clip already
	/// playing.
	/// </summary>
	private void PopupObject1()
	{
		var obj = IOManager.GetInstantiatedObject(ProjectManager.CurrentProject.StepList[0].Items[0].ItemId);
		var target = obj.gameObject.transform;

		if (target.animation.isPlaying)
		{
			target.animation.PlayQueued("peelAnimation03");
		}
		else
		{
			target.animation.Play("peelAnimation03");
		}
	}

	/// <summary>
	/// Hides all children of the first item by zero scale and then shows the first ten one by one,
	/// 0.02 seconds apart, playing peelAnimation02 on those with a MeshRenderer. For example, with
	/// 25 children, 10 pop up over about 0.2 seconds and the other 15 appear together afterwards.
	/// </summary>
	private IEnumerator PopupObject()
	{
		var obj = IOManager.GetInstantiatedObject(
			ProjectManager.CurrentProject.StepList[0].Items[0].ItemId
		);
		
		var target = obj.gameObject.transform;
		
		int i = 0;
		
		// hide all children
		for (i = 0; i < target.childCount; i++)
		{
			Transform child = target.GetChild(i);
			child.localScale = Vector3.zero;
		}
		
		int MAXCHILD_TO_ANIMATE = 10;
		int count = Mathf.Clamp (target.childCount, 0, MAXCHILD_TO_ANIMATE);
		
		Vector3 magn = new Vector3(0.5f, 0.5f, 0.5f);
		
		
		for (i = 0; i < count; i++)
		{
			Transform child = target.GetChild(i);
			child.localScale = Vector3.one;
			
			if (child.gameObject.GetComponent<MeshRenderer>() != null) 
			{
				child.animation.Play ("peelAnimation02");
			}
			
			yield return new WaitForSeconds (0.02f);
		}
		
		if (target.childCount > count)
		{
			for (i = count; i < target.childCount; i++)
			{
				Transform child = target.GetChild(i);
				child.localScale = Vector3.one;
			}
		}
		
		yield return null;
	}
	
	private void OnFinishedPostAction(int pId)
	{
	}
	
	/// <summary>
	/// ClearStep has to run while mCurrentStep still points at the step being left; the index is
	/// then moved and the new step is initialised and played. Nothing happens on the last step.
	/// </summary>
	private void NavigateUp()
	{
		if (mCurrentStep < project.StepsCount - 1)
		{
			ClearStep(mCurrentStep, +1);

			mCurrentStep++;

			InitStep(mCurrentStep, +1);

			PrepareStep(mCurrentStep, +1);
		}
	}
	
	private void NavigateDown()
	{
		if (mCurrentStep > 0)
		{
			ClearStep(mCurrentStep, -1);

			mCurrentStep--;

			InitStep(mCurrentStep, -1);

			PrepareStep(mCurrentStep, -1);
		}
	}

	/// <summary>
	/// TakeScreenShot adds the watermark and schedules the capture for the end of the frame.
	/// CaptureWait removes the watermark 0.2 seconds later and reopens the panels.
	/// </summary>
	public void OnClick_ScreenCapture()
	{
		TakeScreenShot();
		StartCoroutine(CaptureWait());
	}

	IEnumerator SaveImage()
	{
		yield return new WaitForEndOfFrame();

		// In the editor the file goes to the working directory and the handler is called directly.
		// On a device the handler is subscribed to ScreenshotManager's saved event and a preloader
		// is shown until it fires.
		if (Application.platform == RuntimePlatform.OSXEditor ||
		    Application.platform == RuntimePlatform.WindowsEditor)
		{
			Application.CaptureScreenshot("Screenshot.png");
			
			var path = Directory.GetCurrentDirectory() + "/Screenshot.png";
			SaveImageHandler(path);
		}
		else
		{
			ScreenshotManager.ScreenshotFinishedSaving += SaveImageHandler;
			StartCoroutine(ScreenshotManager.Save(CElabController.Instance.APP_NAME, CElabController.Instance.APP_NAME, true));
			MNP.ShowPreloader("Saving to your Gallery", "Please wait...");
		}
	}
	
	private void TakeScreenShot()
	{
		CanvasManager.Instance.WynkClosePanelsCanvas();
		CWaterMarkController.Instance.EnableWaterMark(true);
		StartCoroutine(SaveImage());
	}

	private void SaveImageHandler(string path)
	{
		screenshotPath = path;
		
		MNP.HidePreloader();
		// Unsubscribes at once, so each save opens one share dialog.
		ScreenshotManager.ScreenshotFinishedSaving -= SaveImageHandler;

		var diag = new MobileNativeDialog("Share", "Share this image with friends?", "Share / Upload", "No Thanks");
		diag.addEventListener("complete", OnDialogClosed);
	}

	private void OnDialogClosed(CEvent e)
	{
		e.dispatcher.removeEventListener("complete", OnDialogClosed);
		// Index 0 is the first button, "Share / Upload", which passes the saved path to the share
		// screen.
		if((int)e.data == 0)	// YES, Share/Upload
		{
			PostCaptureController.Instance.screenshotPath = screenshotPath;
			CanvasManager.Instance.ShowShareCanvas();
		}
	}

	IEnumerator CaptureWait()
	{
		yield return new WaitForSeconds(0.2f); // IF disable is earlier by a millisecond then saved image will not contain WaterMark

		CWaterMarkController.Instance.EnableWaterMark(false);

		CanvasManager.Instance.WynkOpenPanelsCanvas();
	}
	
	/// <summary>
	/// With no surgical model loaded, this closes the current project, removes the preview
	/// components and clears loaded bundle objects. Otherwise it only destroys the children of
	/// HOLDER. Either way the surgical model name is cleared.
	/// </summary>
	private IEnumerator UnloadCurrentModel()
	{
		if(string.IsNullOrEmpty(CurrentSurgicalModel))
		{
			ProjectManager.CloseProject();
			yield return StartCoroutine(DestroyComponent(Constants.MAINCAM_NAME, typeof(ARPreview)));
			yield return StartCoroutine(DestroyComponent(Constants.MAINCAM_NAME, typeof(DTPreview)));
			
			if(mainController.enabled)
			{
				mainController.DisableAll();
				mainController.enabled = false;	
			}
		
			AssetBundleManager.UnloadAllObjects(true);
			DrawVectorLine.Instance.OnModelUnloaded();
			
			isInARView = false;
			
			var maincam = CTools.GetMainCamera();
			
			if (maincam != null)
			{
				var tc = maincam.gameObject.GetComponent<TouchController>();
				if(tc != null) tc.enabled = false;
			}
		}
		else
		{
			for(int i = 0; i < HOLDER.childCount; i++)
				Destroy(HOLDER.GetChild(i).gameObject);
		}
		
		CurrentSurgicalModel = string.Empty;
		yield return null;
	}
	
	/// <summary>
	/// Swaps in a prefab from Resources/Dental_App; asking for the model already shown does
	/// nothing. The short waits let the progress bar show 0.5 and 0.99 before the message box
	/// closes. The new object goes under HOLDER, the replay button appears and the model is marked
	/// non-interactive.
	/// </summary>
	private IEnumerator OnClicked_SurgicalModel(string modelname)
	{
		if(modelname == CurrentSurgicalModel)
		{
			yield break;
		}

		
		MsgBoxController.Instance.DisplayMessageBox("Loading model...", 0f, false);

		yield return new WaitForSeconds(0.25f);

		yield return StartCoroutine(UnloadCurrentModel());

		MsgBoxController.Instance.SetProgressValue(0.5f);
		yield return new WaitForSeconds(0.1f);

		var prefab = Resources.Load("Dental_App/" + modelname, typeof(GameObject)) as GameObject;
		MsgBoxController.Instance.SetProgressValue(0.99f);
		yield return new WaitForSeconds(0.1f);
		
		GameObject obj = Instantiate(prefab) as GameObject;
		MsgBoxController.Instance.CloseMessageBox();
		
		surgicalObject = obj;
	
		obj.transform.parent = HOLDER;

		btnReplay.SetActive(true);
		btnQuiz.SetActive(false);
		
		tbOrbit.Freeze(false);
		ReinitializeCameraDragOrbit();

		INTERACTIVE_MODEL = false;
		CurrentSurgicalModel = modelname;

		yield return null;
	}

	private GameObject surgicalObject;
	/// <summary>
	/// Restarts the default Animation clip of the loaded surgical model from its beginning; any
	/// exception, such as a missing Animation component, is logged.
	/// </summary>
	public void OnClicked_Replay()
	{
		if(surgicalObject != null)
		{
			try
			{
				if(surgicalObject.animation.isPlaying)
				{
					surgicalObject.animation.Stop();
				}
				
				surgicalObject.animation.Play();
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);	
			}
		}
	}
	#endregion
}
