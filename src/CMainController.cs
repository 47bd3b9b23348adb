using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The model tools: the active mode acts on the part (a child of the current step's objects)
/// that the user taps; explode/implode move all parts out from and back to the model's centre.
/// </summary>
public class CMainController : MonoBehaviour
{
	public enum ActionMode { ROTATE, PEEL, TITLES, CLEARTITLES, TRANSPARENT, HIDE, ANALYZE, HIGHLIGHT }

	public static CMainController Instance;

	public bool exploded = false;
	public float explodeScale = 1f;	// how far a part moves out, as a multiple of its offset from the centre
	public GameObject titlesRoot;	// parent of the title objects [the scene's /TitlesCanvas]

	private ActionMode mAction = ActionMode.ROTATE;
	private readonly List<GameObject> peeled = new List<GameObject>();
	private readonly Dictionary<GameObject, GameObject> titles = new Dictionary<GameObject, GameObject>();
	private readonly Dictionary<Transform, Vector3> explodedFrom = new Dictionary<Transform, Vector3>();

	private CMainController()
	{
		Instance = this;
	}

	public ActionMode activeAction
	{
		get { return mAction; }
		set
		{
			if (mAction == ActionMode.ANALYZE && value != ActionMode.ANALYZE) StopAnalyzing();
			mAction = value;
		}
	}

	void Update()
	{
		GUIController gui = GUIController.Instance;
		if (gui == null || gui.IsInDrawingMode || mAction == ActionMode.ROTATE) return;

		// Peel and titles also sweep over the parts while the pointer is held (touch and drag).
		bool drag = mAction == ActionMode.PEEL || mAction == ActionMode.TITLES;
		if (!Input.GetMouseButtonUp(0) && !(drag && Input.GetMouseButton(0))) return;

		Camera cam = CTools.GetMainCamera();
		RaycastHit hit;
		if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) return;

		GameObject part = FindPart(hit.transform);
		if (part != null) Act(part);
	}

	void Act(GameObject part)
	{
		switch (mAction)
		{
		case ActionMode.PEEL: Peel(part); break;
		case ActionMode.TITLES: ShowTitle(part); break;
		case ActionMode.CLEARTITLES: RemoveTitle(part); break;
		case ActionMode.TRANSPARENT: COpacity.MakeTransparent(part); break;
		case ActionMode.HIDE:
			RemoveTitle(part);
			AudioManager.PlayOneShot(AudioThemes.GetAudioClip(AudioThemes.EnumAudioType.Hide_u));
			CStore.Hide(part);
			break;
		case ActionMode.ANALYZE: Analyze(part); break;
		case ActionMode.HIGHLIGHT: CBoundingBoxController.AddBoundingBox(part); break;
		}
	}

	// The objects of the current step; their children are the parts.
	List<Transform> ModelRoots()
	{
		List<Transform> roots = new List<Transform>();
		if (ProjectManager.CurrentProject == null || GUIController.Instance == null) return roots;
		foreach (CItem item in GUIController.Instance.GetCurrentStep().Items)
		{
			CObject obj = IOManager.GetInstantiatedObject(item.ItemId);
			if (obj != null && obj.gameObject) roots.Add(obj.gameObject.transform);
		}
		return roots;
	}

	// The part that holds t: a direct child of a model object, or the object itself if it has no parts.
	GameObject FindPart(Transform t)
	{
		List<Transform> roots = ModelRoots();
		for (; t != null; t = t.parent)
		{
			if (t.parent != null && roots.Contains(t.parent)) return t.gameObject;
			if (roots.Contains(t)) return t.childCount == 0 ? t.gameObject : null;
		}
		return null;
	}

	void Peel(GameObject part)
	{
		if (peeled.Contains(part)) return;
		GUIController gui = GUIController.Instance;
		PlayClip(part, gui.GetPeelAnimationClip(), gui.GetPeelAnimationClipName());
		peeled.Add(part);
	}

	public void UndoPeel()
	{
		peeled.RemoveAll(go => !go);
		if (peeled.Count == 0) return;
		GameObject part = peeled[peeled.Count - 1];
		peeled.RemoveAt(peeled.Count - 1);
		GUIController gui = GUIController.Instance;
		PlayClip(part, gui.GetPeelUndoAnimationClip(), gui.GetPeelUndoAnimationClipName());
	}

	static void PlayClip(GameObject part, AnimationClip clip, string name)
	{
		Animation anim = part.GetComponent<Animation>();
		if (!anim) anim = part.AddComponent<Animation>();
		anim.AddClip(clip, name);
		anim.Play(name);
	}

	void ShowTitle(GameObject part)
	{
		if (titles.ContainsKey(part)) return;
		string title = LanguageManager.Instance.GetTitle(part.name);
		if (string.IsNullOrEmpty(title))
		{
			Debug.LogWarning("No title for " + part.name);
			return;
		}
		if (titlesRoot == null) titlesRoot = GameObject.Find("/TitlesCanvas");
		if (titlesRoot == null) titlesRoot = new GameObject("TitlesCanvas");
		titlesRoot.SetActive(true);

		GameObject label = new GameObject("Title_" + part.name);
		label.transform.parent = titlesRoot.transform;
		label.transform.position = part.transform.position;
		label.AddComponent<Text>().text = title;
		titles[part] = label;
	}

	void RemoveTitle(GameObject part)
	{
		GameObject label;
		if (!titles.TryGetValue(part, out label)) return;
		titles.Remove(part);
		if (label) Destroy(label);
	}

	public void ClearTitles()
	{
		foreach (GameObject label in titles.Values)
		{
			if (label) Destroy(label);
		}
		titles.Clear();
	}

	public void EnableTitles(bool flag)
	{
		if (flag)
		{
			activeAction = ActionMode.TITLES;
			return;
		}
		ClearTitles();
		if (mAction == ActionMode.TITLES) activeAction = ActionMode.ROTATE;
	}

	void Analyze(GameObject part)
	{
		GUIController gui = GUIController.Instance;
		// The analyzing zoom frames GUIController.analyzingObject.
		gui.analyzingObject = part;
		gui.AnalyzingZoomer.enabled = true;
	}

	void StopAnalyzing()
	{
		GUIController gui = GUIController.Instance;
		if (gui == null) return;
		gui.analyzingObject = null;
		if (gui.AnalyzingZoomer) gui.AnalyzingZoomer.enabled = false;
	}

	public void OnExplode()
	{
		if (exploded) return;
		ClearTitles();	// titles would be left where the parts were
		foreach (Transform root in ModelRoots())
		{
			int n = root.childCount;
			if (n == 0) continue;
			Vector3 centre = Vector3.zero;
			for (int i = 0; i < n; i++) centre += root.GetChild(i).localPosition;
			centre /= n;
			for (int i = 0; i < n; i++)
			{
				Transform part = root.GetChild(i);
				Vector3 from = part.localPosition;
				Vector3 dir = from - centre;
				if (dir.sqrMagnitude < 1e-6f)
				{
					// Parts at the centre spread out on a ring instead.
					float a = 2f * Mathf.PI * i / n;
					dir = new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f);
				}
				explodedFrom[part] = from;
				part.localPosition = from + dir * explodeScale;
			}
		}
		exploded = true;
	}

	public void OnImplode()
	{
		foreach (KeyValuePair<Transform, Vector3> pair in explodedFrom)
		{
			if (pair.Key) pair.Key.localPosition = pair.Value;
		}
		explodedFrom.Clear();
		exploded = false;
	}

	// The model is going away: every tool's effect is undone and the mode goes back to rotate.
	public void DisableAll()
	{
		ClearTitles();
		OnImplode();
		peeled.Clear();
		CBoundingBoxController.ClearAllBoundingBoxes();
		COpacity.RestoreAll();
		while (CStore.HidingData.Count > 0) CStore.Unhide();
		activeAction = ActionMode.ROTATE;
	}
}
