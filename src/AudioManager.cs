using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the app's sounds on AudioSources of a "__AudioManager" object kept across scenes:
/// one source for one-shots and one per looping clip.
/// </summary>
public static class AudioManager
{
	private const string OBJECT_NAME = "__AudioManager";

	private static GameObject root;
	private static AudioSource oneShot;
	private static readonly Dictionary<AudioClip, AudioSource> loops = new Dictionary<AudioClip, AudioSource>();
	private static float currentVolume = 1f;

	public static void Init()
	{
		GetRoot();
	}

	// (Re)creates the manager object when it is missing, e.g. after the world was emptied.
	private static GameObject GetRoot()
	{
		if (root == null)
		{
			loops.Clear();
			root = new GameObject(OBJECT_NAME);
			Object.DontDestroyOnLoad(root);
			oneShot = root.AddComponent<AudioSource>();
		}
		return root;
	}

	public static void PlayOneShot(AudioClip clip)
	{
		if (clip == null) return;
		GetRoot();
		oneShot.volume = currentVolume;
		oneShot.PlayOneShot(clip);
	}

	public static void PlayLoop(AudioClip clip, float volume = 1f)
	{
		if (clip == null) return;
		AudioSource source;
		if (!loops.TryGetValue(clip, out source) || source == null)
		{
			source = GetRoot().AddComponent<AudioSource>();
			source.clip = clip;
			source.loop = true;
			loops[clip] = source;
		}
		source.volume = volume;
		source.Play();
	}

	public static void Stop(AudioClip clip)
	{
		AudioSource source;
		if (clip != null && loops.TryGetValue(clip, out source) && source != null)
		{
			source.Stop();
		}
	}

	public static void StopAll()
	{
		if (root == null) return;
		oneShot.Stop();
		foreach (var source in loops.Values)
		{
			if (source != null) source.Stop();
		}
	}

	/// <summary>
	/// Sets the volume of every source, playing or not.
	/// </summary>
	public static void SetVolume(float value)
	{
		currentVolume = value;
		if (root == null) return;
		oneShot.volume = value;
		foreach (var source in loops.Values)
		{
			if (source != null) source.volume = value;
		}
	}
}
