/*
 * Shows a modal window listing showcase images once their data has been fetched. While the window
 * is active and has no data, OnGUI starts api_download_showcase_data, which fetches JSON from a
 * fixed URL and maps it into data. The next GUI pass then draws the window through gui_showcase.
 * Each item's picture loads lazily through gui_showcase_item, which shows texPlaceholder until the
 * item's own coroutine fills its image.
 */
using UnityEngine;
using System.Collections;

public class CShowcase : MonoBehaviour {
    public static CShowcase Instance;
    public bool isActive;
    public GUISkin skin;
    public Texture2D texPlaceholder;
    public Texture2D texBtnShare;

    CShowcaseData data;
    /// <summary>
    /// Prevents a second download from starting, since OnGUI runs several times per frame while the
    /// request is pending.
    /// </summary>
    bool isDownloadActive = false;

    Vector2 scrollpos = Vector2.zero;
    Rect rect_showcase,
         rect_showcase_area;

    CShowcase()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        float width = 400;
        float height = 300;

        // Centres a 400x300 window in the virtual screen; for a virtual width of 1280, x is (1280
        // - 400) / 2 = 440.
        rect_showcase = new Rect ((CTools.GetVirtualScreenWidth () - width)/2f, (CTools.GetVirtualScreenHeight () - height)/2f, width, height);
        // The area is relative to the window and leaves a 10-unit margin on each side.
        rect_showcase_area = new Rect (10, 10, width-20, height-20);
	}

    void OnGUI () {
        if (isActive)
        {
            if (data == null)
            {
                if (!isDownloadActive)
                {
                    StartCoroutine (api_download_showcase_data ());
                }
            }
            else
            {
                GUI.skin = skin;
                CTools.VirtualScreenScale ();
                // Assigning the result back keeps any drag of the window from one frame to the
                // next.
                rect_showcase = GUI.ModalWindow (Constants.WND_ID_SHOWCASE, rect_showcase, gui_showcase, string.Empty);
            }
        }
    }

    void gui_showcase (int wndId)
    {
        if (wndId != Constants.WND_ID_SHOWCASE) {
            return;
        }
        GUILayout.BeginArea (rect_showcase_area);
        GUILayout.BeginVertical ();
        scrollpos = GUILayout.BeginScrollView (scrollpos, GUILayout.MaxWidth (rect_showcase_area.width - 20f));

        for (int i = 0; i < data.data.Length; i++)
        {
            CShowcaseDataItem item = data.data [i];
            gui_showcase_item (item);
        }

        GUILayout.EndScrollView ();
        GUILayout.BeginHorizontal ();
        GUILayout.Button ("All", "MainButton", GUILayout.ExpandWidth(true));
        GUILayout.Button ("My Image", "MainButton", GUILayout.ExpandWidth (true));
        GUILayout.EndHorizontal ();
        GUILayout.EndVertical ();
        GUILayout.EndArea ();
    }

    void gui_showcase_item (CShowcaseDataItem item)
    {
        Texture2D img = null;
        if (item.image == null) {
            // LoadImage ignores repeat calls while its load is in flight, so calling it on every
            // GUI pass starts only one request per item.
            item.LoadImage (this);
            img = texPlaceholder;
        }
        else {
            img = item.image;
        }
        GUILayout.Label (img, GUILayout.MaxWidth (rect_showcase_area.width - 20f));
        GUILayout.Space (10);
        GUILayout.Button(texBtnShare, "MainButton");
        GUILayout.Space (20);
    }

    IEnumerator api_download_showcase_data () {
        isDownloadActive = true;
        MNP.ShowPreloader ("Gallarel", "Please wait while loading showcase data...");
        WWW www = new WWW (Constants.URL_GET_SHOWCASE_DATA);
        yield return www;
        MNP.HidePreloader ();
        // The flag is cleared before parsing, so after a failure leaves data null, the next active
        // GUI pass starts the download again.
        isDownloadActive = false;
        if (string.IsNullOrEmpty (www.error)) {
            string jsonstring = www.text;
            Debug.Log ("------JSON: " + jsonstring);
            data = LitJson.JsonMapper.ToObject<CShowcaseData> (jsonstring);
            Debug.Log (data.data [0].imagepath);
            Debug.Log (data.data [0].userid);
        }
        else {
            Debug.LogError (www.error);
            data = null;
        }
        yield return null;
    }
}
