using UnityEngine;
using System;
using LitJson;

/// <summary>
/// Plays an item animation: its json names a legacy clip, e.g. {"clip":"peelAnimation02"}.
/// </summary>
public static class CAnimationStyle {
	public static void ApplyAnimation(CAnimation pAnimation, Transform target, string json) {
		if (target == null || string.IsNullOrEmpty(json))
			return;
		try {
			PlayClip(target, (string)JsonMapper.ToObject(json)["clip"]);
		}
		catch (Exception ex) {
			Debug.LogError(string.Format("BAD ANIMATION \"{0}\" ON {1}: {2}", json, target.name, ex.Message));
		}
	}

	/// <summary>
	/// Plays the state through the target's Animator when it has an enabled one, else the clip
	/// through its Animation (added when missing; the app's own clips are added by name).
	/// </summary>
	public static void PlayClip(Transform target, string clipName) {
		if (string.IsNullOrEmpty(clipName))
			return;
		Animator animator = target.GetComponent<Animator>();
		if (animator != null && animator.enabled) {
			animator.Play(clipName);
			return;
		}
		Animation anim = target.GetComponent<Animation>();
		if (anim == null)
			anim = target.gameObject.AddComponent<Animation>();
		GUIController gui = GUIController.Instance;
		if (gui != null && gui.animClips != null && gui.animClips.ContainsKey(clipName))
			anim.AddClip(gui.GetAnimationClipNamed(clipName), clipName);
		anim.Play(clipName);
	}
}
