/*
 * Shows and hides a marker help panel and toggles a help button alongside it. Hiding the panel
 * reveals the help button until that button has been clicked once, and showing the panel hides it.
 * The shown flag makes Show and Hide do nothing when the panel is already in that state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CMarkerHelpController : MonoBehaviour
{
	public static CMarkerHelpController	Instance;

	public GameObject		container;
	public GameObject		helpButton;
	public Text				markerInfo;

	private bool				playedOnce = false;
	private bool				shown = true;

	private CMarkerHelpController()
	{
		Instance = this;
	}

	void Start()
	{
		Hide();
		// Hide runs while shown is still true from its initializer, so it closes the panel but
		// also activates the button, which this line turns off again.
		helpButton.SetActive( false );
		playedOnce = false;
		shown = false;
	}

	public void Show()
	{
		if (container != null && !shown)
		{
			container.SetActive(true);
			shown = true;
			helpButton.SetActive(false);
		}
	}

	public void Hide()
	{
		if (container != null && shown)
		{
			container.SetActive(false);
			shown = false;
			if( !playedOnce )
			    helpButton.SetActive(true);
		}
	}

	public void SetMarkerInfo( string infoText )
	{
		markerInfo.text = infoText;
	}

	public void ShowHelpButton()
	{
		helpButton.SetActive(true);
	}

	public void OnClick_BtnHelp()
	{
		helpButton.SetActive(false);
		playedOnce = true;
	}
}
