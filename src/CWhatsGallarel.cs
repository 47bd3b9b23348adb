/*
 * While isActive, draws a full-screen information page: a fixed-height top bar with a back button
 * and logo, and below it a scrolling column of three text sections with links that open a website.
 * The layout rects are built once at Start in virtual-screen units. OnGUI applies
 * CTools.VirtualScreenScale before drawing so those rects map onto the real screen.
 */
using UnityEngine;

public class CWhatsGallarel : MonoBehaviour {
    public static CWhatsGallarel Instance;
    public GUISkin skin;
    public GUISkin arskin;
    public bool isActive;

    Rect rect_window, rect_top_bar;
    /// <summary>
    /// Both styles come from arskin, while the rest of the page uses skin, which OnGUI assigns to
    /// GUI.skin.
    /// </summary>
    GUIStyle topbarstyle, backbtnstyle;
    Vector2 scroll_pos = Vector2.zero;
    public Texture2D texLogo;

    CWhatsGallarel () { Instance=this; }

	// Use this for initialization
	void Start () {
        float width = CTools.GetVirtualScreenWidth ();
        float height = CTools.GetVirtualScreenHeight ();
        float x = 0;
        // The window starts at y 48, right under the 48-high top bar; with a virtual height of 800
        // it is 752 high.
        float y = 48;
        rect_window = new Rect (x, y, width, height - y);
        rect_top_bar = new Rect (0, 0, width, 48);

        // GetStyle looks up styles by name, so arskin must define these two names.
        topbarstyle = arskin.GetStyle ("TopBarStyle");
        backbtnstyle = arskin.GetStyle ("BackButtonStyle");
	}

    void OnGUI ()
    {
        if (!isActive) {
            return;
        }
        CTools.VirtualScreenScale ();
        GUI.skin = skin;

        gui_top_bar ();
        gui_info ();
    }

    void gui_top_bar ()
    {
        GUILayout.BeginArea (rect_top_bar, topbarstyle);

        GUILayout.BeginHorizontal ();

        GUILayout.Space (20);

        // Back hides this screen and returns to the main menu by clearing isWhatGallarel and
        // activating CMainMenu.
        if (GUILayout.Button (string.Empty, backbtnstyle, GUILayout.Width(73f), GUILayout.Height(39f))) {
            isActive = false;
            CMainMenu.Instance.isWhatGallarel = false;
            CMainMenu.Instance.isActive = true;
        }

        // Flexible space on both sides of the logo centres it in the remaining bar width, with 20
        // units of padding before the right-hand space.
        GUILayout.FlexibleSpace ();
        GUILayout.Label (texLogo, "BtnStyle");
        GUILayout.Space (20);
        GUILayout.FlexibleSpace ();

        GUILayout.EndHorizontal ();

        GUILayout.EndArea ();
    }

    void gui_info ()
    {
        // "InfoStyle", like the other style names on this page, is looked up in the skin that
        // OnGUI set.
        GUILayout.BeginArea (rect_window, string.Empty, "InfoStyle");
        scroll_pos = GUILayout.BeginScrollView (scroll_pos);

        GUILayout.BeginVertical ();

        gui_sect_whats_gallarel ();

        gui_sect_students ();

        gui_sect_schools ();

        GUILayout.EndVertical ();

        GUILayout.EndScrollView ();

        GUILayout.EndArea ();
    }

    void gui_sect_whats_gallarel ()
    {
        GUILayout.Label ("What is Gallarel?", "InfoSubtitleStyle");
        GUILayout.Label ("Gallarel is a next generation eLearning Company focussed on making learning fun and engaging.", "InfoTextStyle");
        gui_space ();
    }

    void gui_sect_students ()
    {
        GUILayout.Label ("For Students:", "InfoSubtitleStyle");
        GUILayout.Label ("Gallarel runs the National Proficiency Test for students of classes 1 to 10." +
            " It is a cutting edge test platform with automated testing methodology to improve students conceptual clarity, Numerical ability and focus.\n",
            "InfoTextStyle"
        );
        // The link is drawn as a button in the body-text style, so it reads as a line of text but
        // still reacts to clicks.
        if (GUILayout.Button ("Visit Gallarel.com to know more.", "InfoTextStyle")) {
            Application.OpenURL ("http://www.gallarel.com");
        }
        gui_space ();
    }

    void gui_sect_schools ()
    {
        GUILayout.Label ("For Schools:", "InfoSubtitleStyle");
        GUILayout.Label ("Gallarel 3D is an award winning international Digital classroom product for schools." +
            " It is used in hundreds of schools in over 20 countries across the world." +
            " It is built on the futuristic augmented reality technology with awesome features like stereoscopic 3D and interactive 3D." +
            " It is extremely affordable and schools can try it for free.\n",
            "InfoTextStyle"
        );
        if (GUILayout.Button ("Visit Gallarel.com to know more.", "InfoTextStyle")) {
            Application.OpenURL ("http://www.gallarel.com");
        }
        gui_space ();
    }

    /// <summary>
    /// A shared 30-unit gap that closes each section.
    /// </summary>
    void gui_space ()
    {
        GUILayout.Space (30);
    }
}
