/*
 * Shows a three-page help screen each time its object is enabled, unless the player saved the
 * don't-show-again choice. Taps on the image step through the pages. Hiding closes the canvas and
 * sends callbackMethod to callbackTarget when both are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class SBSHelpController : MonoBehaviour 
{

	
	public static SBSHelpController Instance;
	
	
	public Button btnImage;
	public Sprite sprite2;
	public Sprite sprite3;
	public Toggle tglDontShow;

	public MonoBehaviour callbackTarget = null;
	public string callbackMethod = null;
	
	public int index = 0;
	
	
	private SBSHelpController ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	
	void OnEnable ()
	{
		ShowHelpScreen ();
	}
	
	
	public void ShowHelpScreen ()
	{
		index = 0;
		btnImage.gameObject.SetActive (false);
		// The default -1 means nothing was saved, which shows the help.
		if (PlayerPrefs.GetInt (Constants.KEY_SBS_HELP_DONT_SHOWAGAIN, -1) == 1)
		{
			HideHelpScreen ();
		}
		else
		{
			btnImage.gameObject.SetActive (true);
			tglDontShow.isOn = false;
			// Clearing the override shows the Image's own sprite as page one.
			btnImage.gameObject.GetComponent<Image>().overrideSprite = null;
		}
	}
	
	public void HideHelpScreen ()
	{
		CanvasManager.Instance.HideSBSHelpCanvas ();
		if (callbackTarget != null && !string.IsNullOrEmpty (callbackMethod))
		{
			callbackTarget.SendMessage (callbackMethod);
		}
	}
	
	public void OnToggle_DontShowAgain (bool flag)
	{
		// Unticking saves 0, so the help shows again on the next enable.
		PlayerPrefs.SetInt (Constants.KEY_SBS_HELP_DONT_SHOWAGAIN, flag ? 1 : 0);
		if (flag)
		{
			HideHelpScreen ();
		}
	}
	
	
	public void OnClick_Image ()
	{
		// Taps move index from 0 to 1 for sprite2, then from 1 to 2 for sprite3, and the third tap
		// closes the screen.
		index++;
		if (index == 1)
		{
			btnImage.gameObject.GetComponent<Image>().overrideSprite = sprite2;
		}
		else if (index == 2)
		{
			btnImage.gameObject.GetComponent<Image>().overrideSprite = sprite3;
		}
		else if (index > 2)
		{
			HideHelpScreen ();
		}
	}
	
}
