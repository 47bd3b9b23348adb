using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A project (.tub file): its steps. LoadAllObjects brings in the project's asset bundle, builds
/// every item's object once (released, so that each shows when its order plays) and loads the
/// orders' audio.
/// </summary>
public class CProject {
	public CProject() {
		StepList = new List<CStep>();
	}

	public List<CStep> StepList { get; set; }

	public int StepsCount {
		get { return StepList.Count; }
	}

	public IEnumerator LoadAllObjects() {
		WWW www = new WWW(GUIController.ProjectAssetBundleUrl);
		yield return www;

		if (!string.IsNullOrEmpty(www.error) || www.assetBundle == null) {
			Debug.LogError(string.Format("FAILED TO LOAD ASSET BUNDLE \"{0}\": {1}", GUIController.ProjectAssetBundleUrl, www.error));
			yield break;
		}
		GUIController.ProjectAssetBundle = www.assetBundle;

		foreach (CStep step in StepList) {
			foreach (CItem item in step.Items) {
				CObject obj = IOManager.CreateObject(item);
				if (obj)
					obj.Release();
			}
		}

		foreach (CStep step in StepList) {
			foreach (COrder order in step.OrderTable) {
				IEnumerator audio = order.DownloadAllAudio();
				while (audio.MoveNext())
					yield return audio.Current;
			}
		}
	}

	public static implicit operator bool(CProject pProject) {
		return pProject != null;
	}
}
