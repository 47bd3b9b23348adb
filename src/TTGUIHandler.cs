/*
 * Turns the four tool bars and the login dialog on and off through the objects wired in from the
 * scene.
 */
using UnityEngine;

/// <summary>
/// The tool bars and the login dialog of the UI.
/// </summary>
public class TTGUIHandler : MonoBehaviour
{
	public static TTGUIHandler Instance;

	public GameObject LeftBar, RightBar, TopBar, BottomBar, LoginDialog;

	private TTGUIHandler()
	{
		Instance = this;
	}

	public void EnableBar(EnumBars bar, bool flag)
	{
		GameObject go = null;
		switch (bar)
		{
			case EnumBars.LEFT_BAR: go = LeftBar; break;
			case EnumBars.RIGHT_BAR: go = RightBar; break;
			case EnumBars.TOP_BAR: go = TopBar; break;
			case EnumBars.BOTTOM_BAR: go = BottomBar; break;
		}
		// An unlisted bar value or an unset field leaves everything unchanged.
		if (go != null) go.SetActive(flag);
	}

	public void ShowLoginDialog()
	{
		Debug.Log("LOGIN DIALOG");
		if (LoginDialog != null) LoginDialog.SetActive(true);
	}
}
