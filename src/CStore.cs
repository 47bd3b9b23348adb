using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Parts hidden by the hide tool, in the order they were hidden; Unhide brings back the last one.
/// </summary>
public static class CStore
{
	public static List<GameObject> HidingData = new List<GameObject>();

	public static void Hide(GameObject part)
	{
		if (!part || !part.activeSelf) return;
		part.SetActive(false);
		HidingData.Add(part);
	}

	public static void Unhide()
	{
		// Parts destroyed since (model unloaded) are dropped.
		HidingData.RemoveAll(go => !go);
		if (HidingData.Count == 0) return;
		GameObject part = HidingData[HidingData.Count - 1];
		HidingData.RemoveAt(HidingData.Count - 1);
		part.SetActive(true);
	}

	public static IEnumerator UnhideAll()
	{
		while (HidingData.Count > 0)
		{
			Unhide();
		}
		yield return null;
	}
}
