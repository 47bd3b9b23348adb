/*
 * Toggles a panel up or down by playing Animator states on its own object. isUp flips, and the
 * animator is disabled, only when the 0.55-second up or 0.5-second down delay ends, so a click
 * mid-slide acts on the old state.
 */
using UnityEngine;

public class SizePanelNavigator : MonoBehaviour 
{
	
	private Animator panelAnimator;
	
	private bool isUp;
	
	
	
	public SizePanelNavigator ()
	{
		
	}
	
	
	// Use this for initialization
	void Start () 
	{
		panelAnimator = this.gameObject.GetComponent<Animator>();
		panelAnimator.enabled = false;
		isUp = false;
	}
	
	public void OnClick_Size ()
	{
		if (!isUp)
		{
			SlideUp();
		}
		else
		{
			SlideDown();
		}
	}
	
	public void SlideUp ()
	{
		panelAnimator.enabled = true;
		panelAnimator.Play ("SizePanelSlideUp");
		
		Invoke ("OnPanelShown", 0.55f);
	}
	
	public void SlideDown ()
	{
		panelAnimator.enabled = true;
		panelAnimator.Play ("SizePanelSlideDown");
		
		Invoke ("OnPanelHidden", 0.5f);
	}
	
	void OnPanelShown ()
	{
		isUp = true;
		panelAnimator.enabled = false;
	}
	
	void OnPanelHidden ()
	{
		isUp = false;
		panelAnimator.enabled = false;
	}
	
}
