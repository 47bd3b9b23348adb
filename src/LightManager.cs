using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adjusts a model's own lights for AR and puts them back afterwards.
/// </summary>
public static class LightManager
{
	// Each changed light with the state it had before.
	private static readonly Dictionary<Light, bool> changed = new Dictionary<Light, bool>();

	public static void Init()
	{
		changed.Clear();
	}

	/// <summary>
	/// The camera feed already lights the scene in AR, so a model's extra light is switched off
	/// (the stand-in Light has no intensity or shadows to soften).
	/// </summary>
	public static void ARifyLight(Light light)
	{
		if (light == null) return;
		if (!changed.ContainsKey(light)) changed.Add(light, light.enabled);
		light.enabled = false;
		Debug.Log("LightManager: AR light " + light.name);
	}

	/// <summary>
	/// Restores every light that ARifyLight changed (destroyed ones are skipped).
	/// </summary>
	public static void NormalizeAll()
	{
		foreach (var pair in changed)
		{
			if (pair.Key != null) pair.Key.enabled = pair.Value;
		}
		if (changed.Count > 0) Debug.Log("LightManager: restored " + changed.Count + " light(s)");
		changed.Clear();
	}
}
