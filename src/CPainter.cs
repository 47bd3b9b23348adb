using UnityEngine;

/// <summary>
/// Draw mode (enabled by GUIController): a press starts a line, dragging adds points, release ends it.
/// </summary>
public class CPainter : MonoBehaviour
{
	public static CPainter Instance;

	private CPainter()
	{
		Instance = this;
	}

	void Update()
	{
		DrawVectorLine lines = DrawVectorLine.Instance;
		if (lines == null) return;

		if (Input.GetMouseButtonDown(0)) lines.BeginLine();
		if (Input.GetMouseButton(0)) lines.AddPoint(Input.mousePosition);
		if (Input.GetMouseButtonUp(0)) lines.EndLine();
	}

	void OnDisable()
	{
		if (DrawVectorLine.Instance != null) DrawVectorLine.Instance.EndLine();
	}
}
