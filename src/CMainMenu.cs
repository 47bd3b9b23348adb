/*
 * Draws the main menu from fixed pixel rectangles derived from the screen size. Its buttons start
 * the AR scene, open a marker web page, open the help page and open the gallery info page. The
 * help and gallery buttons set islearnMore or isWhatGallarel, and on the same pass the menu hands
 * off by activating CLearnMore or CWhatsGallarel and deactivating itself. Those pages must clear
 * the flag, or the menu hands off again as soon as it is reactivated. The AR button reaches
 * onClick_EditImage through SendMessage, which loads AR_Animals asynchronously while OnGUI shows a
 * percentage. Start also counts launches for a rating prompt and clears stored model, camera,
 * marker and gallery choices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CMainMenu : MonoBehaviour
{
	public static CMainMenu	Instance;

	public bool isActive;
	public bool islearnMore;
	public bool isWhatGallarel;

	public Texture2D texContest;
	public Texture2D texARView;
	public Texture2D texARViewActive;
	public Texture2D texLearnMore;
	public Texture2D texLearnMoreActive;
	public Texture2D texGetMarker;
	public Texture2D texGetMarkerActive;
	public Texture2D texWhatsGallarel;
	public Texture2D texWhatsGallarelActive;
	public Texture2D texBack;
	public Texture2D texBackActive;
	public Texture2D learnMoreBG;
	public Texture2D whatGallarelBG;

	public GUISkin skin;
	public GUISkin arskin;

	float x;
	float y;
	float width;
	float height;
	Rect r;

	GUIContent gc_contest;
	GUIContent gc_arview;

	private AsyncOperation asyncProcess;

	Rect rect_btn_mangalyaan;
	Rect rect_btn_learnmore;
	Rect rect_btn_getmarker;
	Rect rect_btn_whatgallarel;
	Rect rect_group_learnmore;
	Rect rect_group_whatgallarel;

	GUIStyle styleMangalyaan;
	GUIStyle styleLearnMore;
	GUIStyle styleGetMarker;
	GUIStyle styleWhatGallarel;
	GUIStyle styleBack;

	GUIStyle topbarstyle;
	GUIStyle bottombarstyle;

	Rect rect_top_bar;
	Rect rect_bottom_bar;
	Rect rect_progress;

	public CMainMenu()
	{
		// Instance is set on construction, which is how CLearnMore switches the menu back on
		// through CMainMenu.Instance.
		Instance = this;
	}

	void Awake()
	{
	}

	void SetInit()
	{
	}

	void Start()
	{
		StartCoroutine(AppRating());

		rect_progress = new Rect(Screen.width - 250, 30, 200, 30);

		rect_top_bar = new Rect(0, 0, Screen.width, 48);
		rect_bottom_bar = new Rect(0, Screen.height - 56, Screen.width, 56);
		
		topbarstyle = arskin.GetStyle("TopBarStyle");
		bottombarstyle = arskin.GetStyle("BottomBarStyle");

		// The AR button is right-aligned using texARView's width but drawn at a fixed 518×153. The
		// marker and learn more buttons sit 20 pixels below it, side by side with a 10-pixel gap.
		// On a 1280×720 screen with a 518-wide texture, the big button is at (762, 283.5), the
		// marker button at (897, 456.5) and learn more at (1072, 456.5).
		rect_btn_mangalyaan = new Rect(Screen.width - texARView.width, (Screen.height - 153) / 2, 518, 153);
		rect_btn_getmarker = new Rect(rect_btn_mangalyaan.x + 135, rect_btn_mangalyaan.y + rect_btn_mangalyaan.height + 20, 165, 45);
		rect_btn_learnmore = new Rect(rect_btn_getmarker.x + rect_btn_getmarker.width + 10, rect_btn_mangalyaan.y + rect_btn_mangalyaan.height + 20, 165, 45);
		rect_btn_whatgallarel = new Rect(Screen.width - texWhatsGallarel.width - 20, Screen.height - texWhatsGallarel.height - 20, texWhatsGallarel.width, texWhatsGallarel.height);


		rect_group_learnmore = new Rect(0, 48, Screen.width, Screen.height - 48);
		rect_group_whatgallarel = rect_group_learnmore;

		gc_contest = new GUIContent(texContest, "Contest");
		gc_arview = new GUIContent(texARView, "AR View");

		// Deleting these keys means every start of this menu begins with no remembered model,
		// camera mode, marker or gallery selection.
		PlayerPrefs.DeleteKey(Constants.KEY_MODEL_INDEX);
		PlayerPrefs.DeleteKey(Constants.KEY_CAMERA_MODE);
		PlayerPrefs.DeleteKey(Constants.KEY_MARKER_CHOICE);
		PlayerPrefs.DeleteKey(Constants.KEY_GALLERY_INDEX);

		styleMangalyaan = GetMyStyle(texARView, texARViewActive);
		styleLearnMore = GetMyStyle(texLearnMore, texLearnMoreActive);
		styleGetMarker = GetMyStyle(texGetMarker, texGetMarkerActive);
		styleWhatGallarel = GetMyStyle(texWhatsGallarel, texWhatsGallarelActive);
		styleBack = GetMyStyle(texBack, texBackActive);
	}

	GUIStyle GetPlainStyle()
	{
		return new GUIStyle(skin.GetStyle("MainButton"));
	}

	/// <summary>
	/// Each button style is a copy of the skin's MainButton style, so setting its backgrounds
	/// leaves the shared skin style untouched.
	/// </summary>
	GUIStyle GetMyStyle(Texture2D normaltex, Texture2D activetex)
	{
		GUIStyle style = GetPlainStyle();
		style.normal.background = normaltex;
		style.active.background = activetex;
		return style;
	}

	void FixedUpdate()
	{
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	void OnGUI()
	{
		if (isActive) 
		{
			GUI.skin = skin;

			if (GUI.Button(rect_btn_mangalyaan, string.Empty, styleMangalyaan))
			{
				// SendMessage calls onClick_EditImage on every component of this GameObject that
				// defines it, including this one.
				this.SendMessage("onClick_EditImage");
			}
			
			if (GUI.Button(rect_btn_getmarker, string.Empty, styleGetMarker))
			{
				Application.OpenURL("http://www.armarker.example/appmarker");
			}

			if (GUI.Button(rect_btn_learnmore, string.Empty, styleLearnMore))
			{
				islearnMore = true;
			}

			if (GUI.Button(rect_btn_whatgallarel, string.Empty, styleWhatGallarel))
			{
				isWhatGallarel = true;
			}

			if (islearnMore)
			{
				CLearnMore.Instance.isActive = true;
				this.isActive = false;
			}

			if (isWhatGallarel)
			{
				CWhatsGallarel.Instance.isActive = true;
				this.isActive = false;
			}

			// Progress appears only while a load started by LoadLevelAsynchronously is running;
			// progress runs 0 to 1, so 0.456 shows "Loading ... 46%".
			if (asyncProcess != null && !asyncProcess.isDone)
			{
				GUI.Label(rect_progress,  "Loading ... " + Mathf.RoundToInt(asyncProcess.progress * 100) + "%");
			}
		}
	}

	void gui_top_bar()
    {
		GUILayout.BeginArea(rect_top_bar, topbarstyle);
		GUILayout.BeginHorizontal();
		GUILayout.Space(20f);
		// The back button clears both hand-off flags, so neither page is reopened on the next
		// pass.
		if (GUILayout.Button(string.Empty, arskin.GetStyle("BackButtonStyle"), GUILayout.Width(73f), GUILayout.Height(39f)))
		{
			islearnMore = false;
            isWhatGallarel = false;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	void gui_bottom_bar()
    {
		GUILayout.BeginArea(rect_bottom_bar, bottombarstyle);
		GUILayout.EndArea();
    }

	IEnumerator LoadLevelAsynchronously(string levelName)
	{
		asyncProcess = Application.LoadLevelAsync(levelName);
		yield return asyncProcess;
	}

	void onClick_EditImage()
	{
		StartCoroutine(LoadLevelAsynchronously("AR_Animals"));
	}

	void onClick_WhatsGallarel()
	{
		CWhatsGallarel.Instance.isActive = !CWhatsGallarel.Instance.isActive;
	}

	void onClick_Showcase()
	{
		CShowcase.Instance.isActive = !CShowcase.Instance.isActive;
	}

	IEnumerator AppRating()
	{
		// The launch count is raised and saved on every start, before either check. The first
		// launch stores 1 and stops; the second stores 2 and shows the dialog, which keeps coming
		// back until the rating flag is set.
		bool isRatingDone = PlayerPrefs.GetInt(Constants.KEY_IS_RATING_DONE, 0) == 1;
		int launch_count = PlayerPrefs.GetInt(Constants.KEY_LAUNCH_COUNT, 0);
		launch_count++;
		PlayerPrefs.SetInt(Constants.KEY_LAUNCH_COUNT, launch_count);
		
		if (isRatingDone)
		{
			yield break;
		}

		if (launch_count < 2)
		{
			yield break;
		}

		MobileNativeRateUs rateDialog = new MobileNativeRateUs("Like this app?", "Please rate to support future updates!");
		rateDialog.SetAndroidAppUrl(Constants.PLAYSTORE_APPLINK);
		rateDialog.addEventListener("complete", new UnionAssets.FLE.DataEventHandlerFunction(OnRateDialogClose));
		rateDialog.Start();
	}

	void OnRateDialogClose(UnionAssets.FLE.CEvent e)
	{
		e.dispatcher.removeEventListener("complete", new UnionAssets.FLE.DataEventHandlerFunction(OnRateDialogClose));

		int index = (int) e.data;
		// Index 2 is the only result that marks rating as done, and any other result leaves the
		// prompt to return on the next launch.
		if (index == 2)
		{
			PlayerPrefs.SetInt(Constants.KEY_IS_RATING_DONE, 1);
		}
	}
}
