/*
 * Shows a depth slider on the right edge and an AUTODEPTH toggle, but draws nothing unless canWork
 * is set. While auto depth is on, the slider is drawn disabled and a toolbar of five convergence
 * modes appears. Switching auto depth back on resets the toolbar choice to index 1, Center.
 */
using UnityEngine;

public class CDepthController : MonoBehaviour
{
	private bool enableAutoDepth = true;
	private bool lastvalue = true;
	private float pos = 120;

	private Rect r;
	private Rect adr;
	private Rect tbrect;
	private string[] convergenceoptions;
	private int sel = -1;
	private int lastsel = -1;
	private bool canWork = false;

	// Use this for initialization
	void Start()
	{
		convergenceoptions = new string[] { "Percent", "Center", "Click", "Mouse", "Object" };
		r = new Rect(Screen.width-50, (Screen.height - 200)/2, 50, 200);
		adr = new Rect(Screen.width - 100, 5, 100, 30);
		tbrect = new Rect(Screen.width - 300, 50, 300, 50);
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if( enableAutoDepth ) {
		}
	}

	void OnGUI()
	{
		if( !canWork )
			return;

		enableAutoDepth = GUI.Toggle(adr, enableAutoDepth, "AUTODEPTH");

		if (enableAutoDepth != lastvalue) {
			lastvalue = enableAutoDepth;
			if (enableAutoDepth) {
				sel = lastsel = 1;
			}
		}

		if (!enableAutoDepth) {
			// The range is given top first, so the slider's top is 240 and its bottom 0, and the
			// starting pos of 120 sits midway.
			pos = GUI.VerticalSlider(r, pos, 240, 0);
		} else {
			GUI.enabled = false;
			pos = GUI.VerticalSlider(r, pos, 240, 0);
			GUI.enabled = true;
			sel = GUI.Toolbar(tbrect, sel, convergenceoptions);
			if(sel != lastsel) {
				lastsel = sel;
			}
		}
	}
}
