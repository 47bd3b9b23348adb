/*
 * Records the freehand lines drawn in draw mode, each one a list of points. BeginLine, repeated
 * AddPoint calls and EndLine build one line. ClearAll or OnModelUnloaded drop every line.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The lines drawn over the model in draw mode, each a list of screen points.
/// </summary>
public class DrawVectorLine : MonoBehaviour
{
	public static DrawVectorLine Instance;

	private readonly List<List<Vector3>> lines = new List<List<Vector3>>();
	private List<Vector3> current = null;

	private DrawVectorLine()
	{
		Instance = this;
	}

	public int LineCount
	{
		get { return lines.Count; }
	}

	public void BeginLine()
	{
		current = new List<Vector3>();
		// The new line joins the list at once, so even a line with no points counts toward
		// LineCount.
		lines.Add(current);
		LogCount();
	}

	public void AddPoint(Vector3 point)
	{
		if (current == null) return;
		// Points arriving after EndLine or before any BeginLine are ignored, and a point equal to
		// the last one is dropped. For example, A, A, B stores A, B.
		if (current.Count == 0 || current[current.Count - 1] != point) current.Add(point);
	}

	public void EndLine()
	{
		current = null;
	}

	public void ClearAll()
	{
		current = null;
		// Nothing is logged when there was nothing to clear.
		if (lines.Count == 0) return;
		lines.Clear();
		LogCount();
	}

	public void OnModelUnloaded()
	{
		ClearAll();
	}

	void LogCount()
	{
		Debug.Log("DrawVectorLine: " + lines.Count + " line(s)");
	}
}
