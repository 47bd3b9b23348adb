/*
 * When the marker changes, records the marker name in Settings and points the SmoothFollow on
 * arObject at the scene object named "ImageTarget" plus that name.
 */
using UnityEngine;

public class ModelsMarkerMonitor : MonoBehaviour {
	
	public GameObject arObject;
	
	private string oldMarker = string.Empty;
	
	SmoothFollow sf;
	
	public static ModelsMarkerMonitor Instance;

	ModelsMarkerMonitor () { Instance=this;}

	void Start () {
		sf = arObject.GetComponent <SmoothFollow> ();
	}
	
	public void OnMarkerChanged (string MarkerName)
	{
		Debug.Log ("Marker Name:"+MarkerName);

		Settings.Instance.currentMarkerName = MarkerName;
		string objName = "ImageTarget"+MarkerName;
		
		// Find searches active objects only; for example, marker "A" looks for "ImageTargetA".
		GameObject g = GameObject.Find (objName);
		sf.target = g.transform;

		oldMarker=MarkerName;
	}
}
