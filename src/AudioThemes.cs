/*
 * Caches the tool sounds by type, loading each one from Resources on first request under the enum
 * member's name, for example "AudioThemes/Reset".
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tool sounds, loaded once from Resources/AudioThemes/&lt;type&gt;.
/// </summary>
public static class AudioThemes
{
	public enum EnumAudioType { Reset, Hide_u }

	private static readonly Dictionary<EnumAudioType, AudioClip> clips = new Dictionary<EnumAudioType, AudioClip>();

	public static AudioClip GetAudioClip(EnumAudioType type)
	{
		AudioClip clip;
		// A missing or destroyed entry triggers a reload, so a clip that is not found is looked up
		// and warned about again on every call.
		if (!clips.TryGetValue(type, out clip) || !clip)
		{
			clip = Resources.Load("AudioThemes/" + type, typeof(AudioClip)) as AudioClip;
			if (!clip) Debug.LogWarning("Resources/AudioThemes/" + type + " - NOT FOUND");
			clips[type] = clip;
		}
		return clip;
	}
}
