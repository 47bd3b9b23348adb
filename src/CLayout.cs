/*
 * Extends MGLayout with a window-id enum, a zero-size tool rectangle and a switch that shows or
 * hides the /GUI/Controls scene object, looked up by path and cached once found.
 */
using UnityEngine;

public class CLayout : MGLayout {
	public enum WINDOWID {
		NONE	= 000
	}
	
	protected static GameObject _controlHelpGO;
	
	public CLayout() {}

	static CLayout() {}
	
	public static int GetWindowId(CLayout.WINDOWID id) {
		return (int) id;
	}
    
    public static Rect GetToolTypeRect() {
        return new Rect(0, 0, 0, 0);
    }
    
    // turn the controls help on or off
    public static void SetControlsHelpState(bool state) {
        // The search repeats on each call until the object exists; if it is never found, the call
        // does nothing.
        if (_controlHelpGO == null)
            _controlHelpGO = GameObject.Find("/GUI/Controls");
        if (_controlHelpGO != null)
            _controlHelpGO.SetActive(state);
    }
}
