using UnityEngine;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Per-order timing and camera moves of the current project.
/// </summary>
public class OrderManager : MonoBehaviour {
	public static OrderManager Instance;

	private OrderManager() {
		Instance = this;
	}

	private static COrder GetOrder(int step, int order) {
		CProject project = ProjectManager.CurrentProject;
		if (!project || step < 0 || step >= project.StepsCount)
			return null;
		List<COrder> table = project.StepList[step].OrderTable;
		return (table != null && order >= 0 && order < table.Count) ? table[order] : null;
	}

	// Seconds, invariant culture; an empty or bad value waits 1 s.
	private static float ParseDuration(string duration) {
		float seconds;
		if (float.TryParse(duration, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0f)
			return seconds;
		return 1f;
	}

	/// <summary>
	/// A trigger past the last order (the step's closing trigger) waits nothing.
	/// </summary>
	public float GetOrderWaitTime(int step, int order) {
		return GetOrderWaitTime(step, -1, order);
	}

	public float GetOrderWaitTime(int step, int expStep, int order) {
		COrder o = GetOrder(step, order);
		if (o == null)
			return 0f;
		if (expStep >= 0 && o.StrDurationList != null && expStep < o.StrDurationList.Count)
			return ParseDuration(o.StrDurationList[expStep]);
		return ParseDuration(o.StrDuration);
	}

	/// <summary>
	/// Moves the main camera to the order's pose (CamPosList[expStep], or the first entry) over the
	/// order's wait; an all-zero pose leaves the camera where it is.
	/// </summary>
	public void TweenCamera(int step, int expStep, int order) {
		COrder o = GetOrder(step, order);
		int index = (expStep >= 0) ? expStep : 0;
		if (o == null || o.CamPosList == null || index >= o.CamPosList.Count)
			return;
		CCamPos pos = o.CamPosList[index];
		Camera cam = CTools.GetMainCamera();
		if (pos == null || pos.IsDefault() || cam == null)
			return;
		float time = GetOrderWaitTime(step, expStep, order);
		iTween.MoveTo(cam.gameObject, iTween.Hash("position", pos.Position, "time", time, "islocal", true));
		iTween.RotateTo(cam.gameObject, iTween.Hash("rotation", pos.Rotation, "time", time, "islocal", true));
	}
}
