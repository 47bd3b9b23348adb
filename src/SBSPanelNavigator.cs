/*
 * Each time its object is enabled, shows a panel and hides it again after four seconds, and clicks
 * toggle it. After each 0.5-second clip the animator is disabled, isIn is set, the button sprite
 * is swapped, and the anaglyph depth canvas follows the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SBSPanelNavigator : MonoBehaviour 
{
	
	public static SBSPanelNavigator Instance;
	
	
	public GameObject panel;
	public Sprite downSprite;
	
	public Animator animator;
	private bool isIn;
	
	public Image image;
	
	private SBSPanelNavigator ()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		isIn = false;
	}
	
	void OnEnable ()
	{
		isIn = false;
		ShowPanel();
		// Clicks do not cancel this call, so the panel hides four seconds after enable even if it
		// was reopened.
		Invoke ("DelayHidePanel", 4f);
	}
	
	void DelayHidePanel ()
	{
		HidePanel ();
	}
	
	public void OnClick_Navigator ()
	{
		if (isIn)
		{
			HidePanel();
		}
		else
		{
			ShowPanel ();
		}
	}
		
	public void ShowPanel ()
	{
		animator.enabled = true;
		animator.Play ("SBSPanelShow");
		
		Invoke ("OnPanelVisible", 0.5f);
	}
	 
	public void HidePanel ()
	{
		animator.enabled = true;
		animator.Play ("SBSPanelHide");
		
		Invoke ("OnPanelHidden", 0.5f);
	}
	
	void OnPanelVisible ()
	{
		isIn = true;
		animator.enabled = false;
		UpdateSprite ();
		CanvasManager.Instance.ShowAnaglyphDepthCanvas ();
	}
	
	void OnPanelHidden ()
	{
		isIn = false;
		animator.enabled = false;
		UpdateSprite ();
		CanvasManager.Instance.HideAnaglyphDepthCanvas ();
	}
	
	void UpdateSprite ()
	{
		image.overrideSprite = isIn ? downSprite : null;
	}
}
