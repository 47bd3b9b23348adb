/*
 * Draws a fixed 200×300 panel while _showUI is set, with one button per clip, a volume slider and
 * clear, OK and Cancel buttons, and sends each choice to AudioManager. Clicking a clip stops all
 * audio, loops that clip at the slider volume and keeps it in curClip. PlaySelectedBGClip and
 * StopSelectedBGClip reuse curClip later. OK and Cancel both stop playback and hide the panel, but
 * only Cancel and clear drop the selection.
 */
using UnityEngine;

public class CBGMusicGUI : MonoBehaviour
{
	public bool _showUI;
	public GUISkin skin;
	public AudioClip[] clips;

	private Rect r;
	private float volume = 0.35f;
	private Vector2 scrollPos;
	private AudioClip curClip = null;

	// Use this for initialization
	void Start()
	{
		// GUI.Box draws the panel background, and BeginArea lays the controls out inside the same
		// rectangle, at x 0, y 30.
		r = new Rect(0, 30, 200, 300);
		scrollPos = Vector2.zero;
	}

	void OnGUI()
	{
		if(_showUI)
		{
			GUI.skin = skin;

			GUI.Box(r, string.Empty);
			GUILayout.BeginArea(r);
			GUILayout.BeginVertical();

			gui_title();
			gui_music_scroll_list();
			gui_volume_bar();
			gui_buttons();

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	private void gui_title()
	{
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label("Choose BG Music");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	private void gui_music_scroll_list()
	{
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		foreach(AudioClip clip in clips)
		{
			if(GUILayout.Button(clip.name))
			{
				AudioManager.StopAll();
				AudioManager.PlayLoop(clip, volume);

				curClip = clip;
			}
		}

		GUILayout.EndScrollView();
	}

	private void gui_volume_bar()
	{
		GUILayout.BeginVertical();
		GUILayout.Space(10);
		GUILayout.Label("Volume");
		volume = GUILayout.HorizontalSlider(volume, 0, 1);
		GUILayout.Space(5);
		GUILayout.EndVertical();

		// GUI.changed is not reset before the slider, so a change made earlier in this pass can
		// also reach SetVolume.
		if( GUI.changed )
		{
			AudioManager.SetVolume(volume);
		}
	}

	void gui_buttons()
	{
		GUILayout.BeginVertical();
		GUILayout.Space(20);

		if(GUILayout.Button("CLEAR CURRENT"))
		{
			curClip = null;
			AudioManager.StopAll();
		}

		GUILayout.BeginHorizontal();
		if( GUILayout.Button("OK", GUILayout.ExpandWidth(true)) )
		{
			AudioManager.StopAll();

			_showUI = false;
		}

		if(GUILayout.Button("Cancel", GUILayout.ExpandWidth(true)))
		{
			if(curClip != null)
			{
				AudioManager.StopAll();
				curClip = null;
			}

			_showUI = false;
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(10);
		GUILayout.EndVertical();
	}

	public void PlaySelectedBGClip()
	{
		if(curClip)
			AudioManager.PlayLoop(curClip, volume);
	}

	public void StopSelectedBGClip()
	{
		if(curClip)
			AudioManager.Stop(curClip);
	}
}
