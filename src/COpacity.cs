using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Glassy parts: MakeTransparent swaps a part's materials for see-through copies and remembers
/// the originals; MakeAllOpaque puts every original back.
/// </summary>
public class COpacity : MonoBehaviour
{
	public const float ALPHA = 0.3f;

	private static readonly Dictionary<Renderer, Material[]> originals = new Dictionary<Renderer, Material[]>();

	public static void MakeTransparent(GameObject part)
	{
		foreach (Renderer r in part.GetComponentsInChildren<Renderer>(true))
		{
			if (originals.ContainsKey(r)) continue;
			// The hover highlight (if any) goes first, so the copies start from the real colours.
			CHighlight highlight = r.GetComponent<CHighlight>();
			if (highlight) highlight.Highlight(false);

			Material[] mats = r.materials;
			Material[] glassy = new Material[mats.Length];
			for (int i = 0; i < mats.Length; i++)
			{
				glassy[i] = new Material(mats[i]);
				glassy[i].name = mats[i].name;
				Color c = mats[i].color;
				glassy[i].color = new Color(c.r, c.g, c.b, ALPHA);
			}
			originals[r] = mats;
			r.materials = glassy;
			if (highlight) highlight.UpdateColors();
		}
	}

	public void MakeAllOpaque()
	{
		RestoreAll();
	}

	public static void RestoreAll()
	{
		foreach (KeyValuePair<Renderer, Material[]> pair in originals)
		{
			if (!pair.Key) continue;
			pair.Key.materials = pair.Value;
			CHighlight highlight = pair.Key.GetComponent<CHighlight>();
			if (highlight) highlight.UpdateColors();
		}
		originals.Clear();
	}
}
