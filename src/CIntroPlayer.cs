/*
 * Start hides the school texts and the home-edition screen. A coroutine then hides the movie
 * screen, shows the school-edition screen and begins loading AppScene in the background with
 * activation held back. Each frame, Update releases activation once the scene reports it can be
 * loaded, which lets the load finish and switch scenes.
 */
using UnityEngine;
using System.Collections;

public class CIntroPlayer : MonoBehaviour
{
	public GUITexture movieScreen;
	public GUIText schoolName;
	public GUIText schoolAddress;
	
	public GUITexture screen_lic_direct;
	public GUITexture screen_lic_home_edition;
	public GUITexture screen_lic_school_edition;

	private bool moviestarted = false;
	private bool show_progress = false;
	private AsyncOperation async = null;

	// Use this for initialization
	void Start ()
	{
		schoolName.gameObject.SetActive(false);
		schoolAddress.gameObject.SetActive(false);
		screen_lic_home_edition.gameObject.SetActive(false);
		screen_lic_school_edition.gameObject.SetActive(false);

		StartCoroutine(LoadApp());
	}
	
	IEnumerator LoadApp()
	{
		movieScreen.gameObject.SetActive(false);
		screen_lic_school_edition.gameObject.SetActive(true);

		async = Application.LoadLevelAsync("AppScene");
		async.allowSceneActivation = false;

		show_progress = true;

		yield return async;
	}

	// Update is called once per frame
	void Update ()
	{
		if( show_progress && async != null )
		{
			if (Application.CanStreamedLevelBeLoaded("AppScene"))
			{
				Debug.Log("CanStreamedLevelBeLoaded: TRUE");
				async.allowSceneActivation = true;
			}
			else
			{
				Debug.Log("CanStreamedLevelBeLoaded: FALSE");
			}
		}
	}
}
