/*
 * Slides a side panel in or out by playing Animator states, fading the navigator button the
 * opposite way, and sets isIn 0.55 seconds later when the slide is taken as finished.
 */
using UnityEngine;

public class RightPanelNavigator : MonoBehaviour 
{
	public static RightPanelNavigator Instance;
	
	public GameObject panel;
	private Animator panelAnimator;
	private Animator navAnimator;
	
	/// <summary>
	/// Starts true, so the panel counts as shown until a slide ends.
	/// </summary>
	private bool isIn = true;
	
	private RightPanelNavigator()
	{
		Instance = this;
	}
	
	void Start () 
	{
		panelAnimator = panel.GetComponent<Animator>();
		navAnimator = this.gameObject.GetComponent<Animator>();
	}
	
	
	public void OnClick ()
	{
		Debug.Log ("RightPanelNavigator.OnClick ()");
		
		SlidePanelIn ();
	}
	
	public void OnHide ()
	{
		SlidePanelOut ();
	}
	
	void NavButtonFadeOut ()
	{
		navAnimator.enabled = true;
		navAnimator.Play ("RightNavigatorFadeOut");
	}
	
	void NavButtonFadeIn ()
	{
		navAnimator.enabled = true;
		navAnimator.Play ("RightNavigatorFadeIn");
	}
	
	void SlidePanelIn ()
	{
		panelAnimator.enabled = true;
		panelAnimator.Play ("RightPanelSlideIn");
		NavButtonFadeOut ();
		
		// Until this delay runs out, isIn still holds the previous state.
		Invoke ("OnPanelVisible", 0.55f);
	}
	
	void SlidePanelOut ()
	{
		panelAnimator.enabled = true;
		panelAnimator.Play ("RightPanelSlideOut");
		NavButtonFadeIn ();
		
		Invoke ("OnPanelHidden", 0.55f);
	}
	
	void OnPanelHidden ()
	{
		isIn = false;
	}
	
	void OnPanelVisible ()
	{
		isIn = true;
	}
}
