/*
 * Holds the open project. LoadProject is a coroutine that fetches the .tub file with WWW, parses
 * it with fastJSON and runs OnDeserialize on every item and order of every step.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Opens and closes the current project (.tub: fastJSON of CProject).
/// </summary>
public static class ProjectManager {
	public static CProject CurrentProject { get; private set; }

	public static IEnumerator LoadProject(string tubPath) {
		// CurrentProject stays null while loading and after any failure; it is set only once every
		// OnDeserialize call has finished.
		CurrentProject = null;

		WWW www = new WWW(tubPath);
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(string.Format("FAILED TO LOAD PROJECT \"{0}\": {1}", tubPath, www.error));
			yield break;
		}

		try {
			CProject project = fastJSON.JSON.Instance.ToObject<CProject>(www.text);
			foreach (CStep step in project.StepList) {
				foreach (CItem item in step.Items)
					item.OnDeserialize();
				foreach (COrder order in step.OrderTable)
					order.OnDeserialize();
			}
			CurrentProject = project;
		}
		catch (Exception ex) {
			Debug.LogError(string.Format("FAILED TO READ PROJECT \"{0}\": {1}", tubPath, ex.Message));
		}
	}

	public static void CloseProject() {
		// IOManager releases its resources before the project reference is dropped.
		IOManager.ReleaseAll();
		CurrentProject = null;
	}
}
