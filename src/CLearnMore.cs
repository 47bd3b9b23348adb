/*
 * Shows a full-screen help page while isActive is set: a top bar with a back button and logo above
 * a scrolling column of titled text sections. Layout uses CTools' virtual screen size and its
 * scaling call, so the rectangles are in virtual units. CMainMenu sets isActive here when its
 * learn more button is pressed. The back button hands control back by clearing this page's flag
 * and CMainMenu's islearnMore and turning the menu back on.
 */
using UnityEngine;

public class CLearnMore : MonoBehaviour
{
	public static CLearnMore Instance;

	public GUISkin skin;
	public GUISkin arskin;
	public bool isActive;
	public Texture2D texLogo;

	private Rect rect_window;
	private Rect rect_top_bar;
	private GUIStyle topbarstyle;
	private GUIStyle backbtnstyle;

	private Vector2 scroll_pos = Vector2.zero;

	/// <summary>
	/// Instance is assigned whenever a CLearnMore is constructed, and CMainMenu reaches the page
	/// through it to show it.
	/// </summary>
	private CLearnMore()
	{
		Instance = this;
	}

	private void Start()
	{
		float vwidth = CTools.GetVirtualScreenWidth();
		float vheight = CTools.GetVirtualScreenHeight();

		float x = 0f;
		float y = 48f;

		// The window starts below the 48-unit top bar and fills the rest of the virtual screen;
		// with a virtual height of 800 it covers y 48 to 800, 752 tall.
		rect_window = new Rect(x, y, vwidth, vheight - y);
		rect_top_bar = new Rect(0f, 0f, vwidth, 48f);

		// Both styles are read from arskin rather than skin, so arskin has to define TopBarStyle
		// and BackButtonStyle.
		topbarstyle = arskin.GetStyle("TopBarStyle");
		backbtnstyle = arskin.GetStyle("BackButtonStyle");
	}

	private void OnGUI()
	{
		if (!isActive)
			return;

		// Called before any control is drawn, so whatever scaling it sets up applies to every
		// control below.
		CTools.VirtualScreenScale();

		GUI.skin = skin;

		gui_top_bar();
		gui_info();
	}

	private void gui_top_bar()
	{
		GUILayout.BeginArea(rect_top_bar, topbarstyle);
		GUILayout.BeginHorizontal();
		GUILayout.Space(20f);
		if (GUILayout.Button(string.Empty, backbtnstyle, GUILayout.Width(73f), GUILayout.Height(39f)))
		{
			isActive = false;
			// islearnMore has to be cleared here, because CMainMenu reopens this page on any pass
			// where the flag is still true.
			CMainMenu.Instance.islearnMore = false;
			CMainMenu.Instance.isActive = true;
		}
		GUILayout.FlexibleSpace();
		GUILayout.Label(texLogo, "BtnStyle");
		GUILayout.Space(20f);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	private void gui_info()
	{
		// Sections are drawn in a fixed order inside one scroll view, and scroll_pos persists
		// between frames so the offset survives redraws. Every section except the last ends with
		// gui_space's 30-unit gap.
		GUILayout.BeginArea(rect_window, string.Empty, "InfoStyle");
		scroll_pos = GUILayout.BeginScrollView(scroll_pos);
		GUILayout.BeginVertical();

		gui_sect_overview();
		gui_sect_explore_mangalyaan();
		gui_sect_photo();
		gui_sect_options();
		gui_sect_madewithlove();

		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	private void gui_sect_overview()
	{
		GUILayout.Label("Overview:", "InfoSubtitleStyle");
		GUILayout.Label("This app allows you to experience Mangalyaan in augmented reality. For this you require a marker image. You can get it by clicking on the \"Get Marker\" button on the home screen. Print the marker and place it on a flat surface where your device's camera is able to see it.", "InfoTextStyle");
		gui_space();
	}

	private void gui_sect_explore_mangalyaan()
	{
		GUILayout.Label("Explore Mangalyaan:", "InfoSubtitleStyle");
		GUILayout.Label("Clicking on Mangalyaan button will show up a menu of 9 models. Choose any one of the objects to explore it. Point your device so you can see the marker image on screen and the model will appear as if it is right in front of you.\n\nYou can move around the model as long as the camera is pointed to the image. If the camera loses track of the marker image the object will disappear. Just make sure the camera has a clear view of the marker and the object will appear again.", "InfoTextStyle");
		gui_space();
	}

	private void gui_sect_photo()
	{
		GUILayout.Label("Photo:", "InfoSubtitleStyle");
		GUILayout.Label("The photo button allows you to take a photograph of the model and saves it to your device's photo gallery.\n\nThere is an option to share the photo, upload it to gallarel contest.", "InfoTextStyle");
		gui_space();
	}

	private void gui_sect_options()
	{
		GUILayout.Label("Options:", "InfoSubtitleStyle");
		GUILayout.Label("The scale button allows you to increase or decrease the size of the model. If there is an animation associated with a model the Replay button allows you to replay the animation.\n\nManual button allows you to explore the model in the absence of a marker. You can pinch to zoom in and out or drag to rotate the model.\n\nFlip button allows you to flip the device to a front facing camera so that you can take a selfie with the model.\n\nThe Titles button shows titles of different parts of a model if there are titles associated with it.\n\nInfo Button shows an interesting infographic about Mangalyaan.\n\n\nIf you enjoy the experience do rate the app on Google Play Store.", "InfoTextStyle");
		gui_space();
	}

	private void gui_sect_madewithlove()
	{
		GUILayout.Label("Made with Love in Hyderabad!", "InfoSubtitleStyle");
	}

	private void gui_space()
	{
		GUILayout.Space(30f);
	}
}
