/*
 * Keeps one static list of empty "BoundingBox" objects, each parented to a highlighted part with
 * no offset and unit scale. At most one box is kept per part. All of them are destroyed together
 * on request.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Highlight tool: a "BoundingBox" marker object under each highlighted part.
/// </summary>
public class CBoundingBoxController : MonoBehaviour
{
	public static CBoundingBoxController Instance;

	private static readonly List<GameObject> boxes = new List<GameObject>();

	private CBoundingBoxController()
	{
		Instance = this;
	}

	public static bool HasBoundingBox(GameObject part)
	{
		// A part counts as boxed when any live box in the list is its direct child; boxes that
		// have already been destroyed fail the check and are skipped.
		return boxes.Exists(box => box && box.transform.parent == part.transform);
	}

	public static void AddBoundingBox(GameObject part)
	{
		if (!part || HasBoundingBox(part)) return;
		GameObject box = new GameObject("BoundingBox");
		box.transform.parent = part.transform;
		box.transform.localPosition = Vector3.zero;
		box.transform.localScale = Vector3.one;
		boxes.Add(box);
	}

	public static void ClearAllBoundingBoxes()
	{
		foreach (GameObject box in boxes)
		{
			if (box) Destroy(box);
		}
		// The list is emptied at once, even though Unity finishes destroying the objects at the
		// end of the frame, so HasBoundingBox returns false straight after this call.
		boxes.Clear();
	}
}
