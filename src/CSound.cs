/*
 * Names an audio clip and whether it loops, and serializes only those two values. The clip itself
 * is fetched from the sound assets on first play and is played or stopped through AudioManager.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class CSound : ISerializable {
	private string mClipName;
	private bool mLoop;
	private AudioClip mClip;
	
	public CSound() {
		mClipName = null;
		mLoop = false;
		mClip = null;
	}

	public CSound(string pClipName, bool pLoop) {
		mClipName = pClipName;
		mLoop = pLoop;
		mClip = null;
	}

	public CSound(Transform pObject, string pClipName, bool pLoop) {
		mClipName = pClipName;
		mLoop = pLoop;
		mClip = null;
	}
	
	/// <summary>
	/// Only the name and loop flag are restored; the clip stays unloaded until Load or a play call.
	/// </summary>
	public CSound(SerializationInfo info, StreamingContext context) {
		mClipName = info.GetString("ClipName");
		mLoop = info.GetBoolean("Loop");
	}
	
	public string ClipName {
		get { return mClipName; }
		set { mClipName = value; }
	}
	
	public bool Loop {
		get { return mLoop; }
		set { mLoop = value; }
	}
	
	public AudioClip Clip {
		get { return mClip; }
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context) {
		info.AddValue("ClipName", mClipName, typeof(string));
		info.AddValue("Loop", mLoop, typeof(bool));
	}
	
	public void Load() {
		mClip = AssetManager.GetSoundAssets().GetClip(mClipName);
	}
	
	public void PlayOneShot() {
		// The lookup happens once; after that the loaded clip is reused.
		if (mClip == null)
			Load();
		
		AudioManager.PlayOneShot(mClip);
	}
	
	public void PlayOneShot(Transform pObject) {
		PlayOneShot();
	}
	
	public void PlayLoop() {
		if (mClip == null)
			Load();
		
		AudioManager.PlayLoop(mClip);
	}
	
	public void Stop() {
		// Stop does not call Load, so before any play it passes the unloaded null clip.
		AudioManager.Stop(mClip);
	}

	public static implicit operator bool(CSound pSound) {
		return pSound != null;
	}
}
