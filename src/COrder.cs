/*
 * Describes one ordered step of a presentation: a duration and audio path, or, for experiment
 * orders, parallel per-step lists of durations, audio paths and camera positions. OnDeserialize
 * rewrites the audio paths so the file names sit under the working directory. DownloadAllAudio
 * loads the named clips from the project asset bundle into a private list, and PlayAudio plays one
 * of them by index through AudioManager.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class COrder {
	public enum EnumOrderType {
		NORMAL		= 000,
		EXPERIMENT	= 001
	}
	
	/// <summary>
	/// Ordered as DownloadAllAudio fills it: the AudioFilePath clip first if set, then one entry
	/// per list path. With a path and a three-entry list, indexes run 0 to 3. Failed loads are
	/// added as null, so later indexes do not shift.
	/// </summary>
	private List<AudioClip> clips = null;

	public COrder() {}
	public COrder(int pOrderNo) : this(pOrderNo, string.Empty, null) {}
	public COrder(int pOrderNo, string pDuration, string pSound) {
        clips = new List<AudioClip>();
		OrderNo = pOrderNo;
		StrDuration = pDuration;
		AudioFilePath = pSound;
		OrderType = EnumOrderType.NORMAL;
		StrDurationList = null;	// only intended for experiment data
		CamPosList = new List<CCamPos>();
		CamPosList.Add(new CCamPos());	// only add one (very first) by default
	}

	public EnumOrderType OrderType { get; set; }
	public int OrderNo { get; set; }
	public string StrDuration { get; set; }
	public List<string> StrDurationList { get; set; }
	public string AudioFilePath { get; set; }
	public List<string> AudioFilePathList {get; set; }
	public List<CCamPos> CamPosList { get; set; }
	
	/// <summary>
	/// Replaces all three lists with pCount entries each, so index i of durations, audio paths and
	/// camera positions describes the same step. The single default camera position from the
	/// constructor is dropped.
	/// </summary>
	public void SetLists(int pCount) {
		StrDurationList = new List<string>();
		AudioFilePathList = new List<string>();
		CamPosList = new List<CCamPos>();
		for (int i=0; i<pCount; i++) {
			StrDurationList.Add(string.Empty);
			AudioFilePathList.Add(string.Empty);
			CamPosList.Add(new CCamPos());
		}
	}
	
	public void OnDeserialize() {
		AudioFilePath = ProjectisePath(AudioFilePath);
		// The list is rewritten only when it has more than one entry; a single-entry list keeps
		// its path as stored.
		if ((AudioFilePathList != null) && (AudioFilePathList.Count > 1)) {
			for (int i=0; i<AudioFilePathList.Count; i++)
				AudioFilePathList[i] = ProjectisePath(AudioFilePathList[i]);
		}
	}
	
	private string ProjectisePath(string path) {
		// Null and paths of four characters or fewer are returned unchanged. For example,
		// a/b/intro.ogg has its slashes made backslashes, is cut after the last one to intro.ogg
		// and becomes the current directory plus /intro.ogg, with every backslash then turned to a
		// forward slash.
		if ((path != null) && (path.Length > 4)) {
			string modifiedPath = path;
			if ((modifiedPath.Contains(":")) || (modifiedPath.Contains(@"\")) || (modifiedPath.Contains(@"/"))) {
				modifiedPath = modifiedPath.Replace(@"/", @"\");
				modifiedPath = modifiedPath.Substring(modifiedPath.LastIndexOf(@"\") + 1);
			}
			string currentPath = Directory.GetCurrentDirectory();
			string newPath = currentPath + @"/" + modifiedPath;
			
			newPath = newPath.Replace(@"\", @"/");	// need to convert all backslashes back to project slashes

			return newPath;
		}
		return path;
	}

	public bool HasAudio() {
		if (AudioFilenameOK(AudioFilePath)) {
			return true;
		} else if ((AudioFilePathList != null) && (AudioFilePathList.Count > 0)) {
			foreach (string file in AudioFilePathList) {
				if (AudioFilenameOK(file))
					return true;
			}
		}
		
		return false;
	}
	
	private bool AudioFilenameOK(string file) {
		return (!string.IsNullOrEmpty(file) && (file.Length > 0));
	}

    private void AddClip(AudioClip clip)
    {
		if (clips == null) {
			clips = new List<AudioClip>();
		}
        clips.Add(clip);
    }

    /// <summary>
    /// Each call appends to the clip list, so a second call adds every clip again after the first
    /// set.
    /// </summary>
    public IEnumerator DownloadAllAudio()
    {
		if (!string.IsNullOrEmpty(AudioFilePath) && (AudioFilePath.Length > 0)) {
            // Only the file name without extension names the bundle asset, so a/b/intro.ogg loads
            // the asset intro.
            var clip = GUIController.ProjectAssetBundle.Load(Path.GetFileNameWithoutExtension(AudioFilePath), typeof(AudioClip)) as AudioClip;
            if (clip == null)
            {
                Debug.LogError(string.Format("FAILED TO LOAD ORDER AUDIO CLIP \"{0}\"", AudioFilePath));
            }
            AddClip(clip);
        }
        if ((AudioFilePathList != null) && (AudioFilePathList.Count > 0))
        {
			foreach (string audiofile in AudioFilePathList) {
                var clip = GUIController.ProjectAssetBundle.Load(Path.GetFileNameWithoutExtension(audiofile), typeof(AudioClip)) as AudioClip;
                if (clip == null)
                {
                    Debug.LogError(string.Format("FAILED TO LOAD ORDER AUDIO CLIP \"{0}\" FROM AudioFilePathList", audiofile));
                }
                AddClip(clip);
			}
		}
        // All loading is synchronous before this single yield, so the coroutine ends right after
        // yielding once.
        yield return null;
    }

    public void PlayAudio(int index)
    {
		// Nothing plays when no clips were loaded; an index outside the list throws
		// ArgumentOutOfRangeException.
		if (clips != null && clips.Count > 0) {
            AudioManager.PlayOneShot(clips[index]);
        }
    }
}
