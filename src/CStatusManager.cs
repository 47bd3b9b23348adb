/*
 * Shows a draggable, scrollable status window listing progress messages, and times named
 * downloads. SetStatus appends a message, and the Done overloads add a suffix to the latest one;
 * the URL overload also records the elapsed time under that URL in a dictionary, which
 * DumpURLDictionary prints as a table with a total. The single instance is found or created on
 * first use, and OnGUI draws the window only while m_show is set by Show and not yet cleared by
 * Hide.
 */
using UnityEngine;
using System.Collections.Generic;

public class CStatusManager : MonoBehaviour {
	private static CStatusManager _instance = null;
	private static GameObject m_container = null;

	private System.DateTime total_time;
	private string log_file_path;

	private Dictionary<string, System.TimeSpan> dict_urls = new Dictionary<string, System.TimeSpan>();

	private CStatusManager() {}

	static CStatusManager() {}

	public static CStatusManager Instance {
		get {
			if (_instance == null) {
                _instance = FindObjectOfType(typeof(CStatusManager)) as CStatusManager;
				// Initialize runs only for a newly created manager; one found in the scene keeps
				// its fields unset, including a null status list.
				if (!_instance) {
					m_container = new GameObject("__StatusManager");
					_instance = m_container.AddComponent<CStatusManager>();
					DontDestroyOnLoad(m_container);
					_instance.Initialize();
				}
			}
			
			return _instance;
		}
	}
	private void Initialize () {
		m_skin = GUIController.Instance.myGUISkin;
		m_show = false;
		// The window is 75% of the screen in each direction and centered: on 1920x1080 it is
		// 1440x810 at (240, 135).
		m_wndWidth = Screen.width * 0.75f;
		m_wndHeight = Screen.height * 0.75f;
		m_wndRect = new Rect((Screen.width - m_wndWidth) / 2, (Screen.height - m_wndHeight) / 2, m_wndWidth, m_wndHeight);
		m_scrollPos = Vector2.zero;
		m_statusList = new List<string>();
		total_time = new System.DateTime(0);
	}

	public void OnApplicationQuit() {
		Destroy(_instance);
		_instance = null;
	}
	
	public static void Show() {
		Instance.m_show = true;
	}
	
	public static void Hide() {
		Instance.m_show = false;
		Instance.m_statusList.Clear();
	}
	
	public static void SetStatus(string msg) {
		Instance.m_statusList.Add(msg);
		// Setting y to infinity lets the scroll view clamp to the bottom on the next draw, keeping
		// the newest line in view.
		Instance.m_scrollPos.y = Mathf.Infinity;
	}
	
	public static void Done() {
		// At least one message must exist; with an empty list the index is -1 and the indexer
		// throws.
		int index = Instance.m_statusList.Count - 1;
		string str = Instance.m_statusList[index];
		str += "Done!";
		Instance.m_statusList[index] = str;
		Instance.m_scrollPos.y = Mathf.Infinity;
	}

	public static System.DateTime GetTotalTime() {
		return Instance.total_time;
	}

	public static Dictionary<string, System.TimeSpan> GetURLDictionary() {
		return Instance.dict_urls;
	}

	public static void DumpURLDictionary() {
		double total = 0.0;
		SetStatus("-----------------------------------------------------------------------------------");
		foreach (string key in Instance.dict_urls.Keys) {
			System.TimeSpan ts = Instance.dict_urls[key];
			// Each entry is rounded to two decimals for display, while the total adds the
			// unrounded seconds and is rounded once at the end.
			string msg = string.Format("{0} - {1}", key, System.Math.Round(ts.TotalSeconds, 2));
			total += ts.TotalSeconds;
			SetStatus(msg);
		}
		SetStatus("-----------------------------------------------------------------------------------");
		SetStatus("TOTAL URLS : " + Instance.dict_urls.Count);
		SetStatus("TOTAL TIME : " + System.Math.Round(total, 2) + " Seconds");
		SetStatus("-----------------------------------------------------------------------------------");
	}

	public static void Done(string url, System.DateTime start_time) {
		int index = Instance.m_statusList.Count - 1;
		string str = Instance.m_statusList[index];
        // The elapsed time runs from start_time to the current local time, so start_time is
        // expected from DateTime.Now as well.
        System.TimeSpan span = System.DateTime.Now.Subtract(start_time);
		AddToDict(url, span);
		str += string.Format("...Done ({0})", System.Math.Round(span.TotalSeconds, 2));
		Instance.m_statusList[index] = str;
		Instance.m_scrollPos.y = Mathf.Infinity;
	}

	public static void AddToDict(string url, System.TimeSpan ts) {
		if (Instance.dict_urls.ContainsKey(url)) {	// if it does, just add a (1) to it :)
			int i = 1;
			string _url = string.Empty;
			// If url and url(1) already exist, the loop tries url(1), then url(2), which is free,
			// so the time is stored under url(2).
			do {
				_url = string.Format("{0}({1})", url, i++);
			} while (Instance.dict_urls.ContainsKey(_url));
			url = _url;
		}
		Instance.dict_urls.Add(url, ts);
	}

	private void OnGUI(){
		if (!m_show) {
			return;
		}
		
		GUI.skin = m_skin;
		// GUI.Window returns the rect after any dragging; storing it keeps the window's position
		// from frame to frame.
		m_wndRect = GUI.Window(IDS.WND_STATUS, m_wndRect, DoStatusWnd, string.Empty);
	}
	
	private void DoStatusWnd(int wndId) {
		// The area is inset 5 pixels on each side and 10 pixels at top and bottom inside the
		// window.
		Rect textRect = new Rect(5, 10, m_wndWidth - 10, m_wndHeight - 20);
		GUILayout.BeginArea(textRect);
		// An empty GUIStyle gives the scroll view no background.
		m_scrollPos = GUILayout.BeginScrollView(m_scrollPos, new GUIStyle());

		foreach (string str in m_statusList) {
			GUILayout.Label(str, GUILayout.ExpandWidth(false));
		}
		
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		
		// With no rect, the whole window becomes the drag handle; calling it last lets the scroll
		// view handle input first.
		GUI.DragWindow();
	}
	
	private GUISkin m_skin;
	private bool m_show;
	private Rect m_wndRect;
	private float m_wndWidth;
	private float m_wndHeight;
	private Vector2 m_scrollPos;
	private List<string> m_statusList;
}
