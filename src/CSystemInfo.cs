/*
 * Collects Unity device and graphics properties once at Start into a label-to-text dictionary,
 * then lists them in a full-screen scroll view on every GUI pass. Pressing F10 schedules SaveInfo
 * half a second later, and SaveInfo writes the same lines to a text file named after the device in
 * the application data folder. OnGUI and Update do nothing until the dictionary has been built.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class CSystemInfo : MonoBehaviour {
	/// <summary>
	/// Each key already ends in ": ", so key plus value reads as one line. Every label here is
	/// distinct, because Add throws on a repeated key.
	/// </summary>
	Dictionary <string, object> si;
	
	/// <summary>
	/// siread holds back drawing and F10 handling until DumpSystemInfo has filled si.
	/// </summary>
	bool siread = false,
		saving = false;
		
	/// <summary>
	/// Set from the screen on each GUI pass and leaves a 30-pixel strip at the bottom.
	/// </summary>
	Rect r;
	Vector2 scrollpos = Vector2.zero;
	
	// Use this for initialization
	void Start () {
		DumpSystemInfo ();
	}
	
	void DumpSystemInfo ()
	{
		si = new Dictionary <string, object> ();
		si.Add ("deviceModel: ", SystemInfo.deviceModel);
		si.Add ("deviceName: ", SystemInfo.deviceName);
		// Non-string values are turned into text here, so every value stored in si is a string.
		si.Add ("deviceType: ", SystemInfo.deviceType.ToString ());
		si.Add ("deviceUniqueIdentifier: ", SystemInfo.deviceUniqueIdentifier);
		si.Add ("graphicsDeviceID: ", SystemInfo.graphicsDeviceID.ToString ());
		si.Add ("graphicsDeviceName: ", SystemInfo.graphicsDeviceName);
		si.Add ("graphicsDeviceVendor: ", SystemInfo.graphicsDeviceVendor);
		si.Add ("graphicsDeviceVendorID: ", SystemInfo.graphicsDeviceVendorID.ToString ());
		si.Add ("graphicsDeviceVersion: ", SystemInfo.graphicsDeviceVersion);
		si.Add ("graphicsMemorySize: ", SystemInfo.graphicsMemorySize.ToString ());
		si.Add ("graphicsPixelFillrate: ", SystemInfo.graphicsPixelFillrate.ToString ());
		si.Add ("graphicsShaderLevel: ", SystemInfo.graphicsShaderLevel.ToString ());
		si.Add ("maxtextureSize: ", SystemInfo.maxTextureSize.ToString ());
		si.Add ("npotSupport: ", SystemInfo.npotSupport.ToString ());
		si.Add ("operatingSystem: ", SystemInfo.operatingSystem);
		si.Add ("processorCount: ", SystemInfo.processorCount.ToString ());
		si.Add ("processorType: ", SystemInfo.processorType);
		si.Add ("supportedRenderTargetCount: ", SystemInfo.supportedRenderTargetCount.ToString ());
		si.Add ("support3DTextures: ", SystemInfo.supports3DTextures.ToString ());
		si.Add ("supportsAccelerometer: ", SystemInfo.supportsAccelerometer.ToString ());
		si.Add ("supportsComputeShaders: ", SystemInfo.supportsComputeShaders.ToString ());
		si.Add ("supportsGyroscope: ", SystemInfo.supportsGyroscope.ToString ());
		si.Add ("supportsImageEffects: ", SystemInfo.supportsImageEffects.ToString ());
		si.Add ("supportsInstancing: ", SystemInfo.supportsInstancing.ToString ());
		si.Add ("supportsLocationService: ", SystemInfo.supportsLocationService.ToString ());
		si.Add ("supportsRenderTextures: ", SystemInfo.supportsRenderTextures.ToString ());
		si.Add ("supportsShadows: ", SystemInfo.supportsShadows.ToString ());
		si.Add ("supportsStencil: ", SystemInfo.supportsStencil.ToString ());
		si.Add ("supportsVertexPrograms: ", SystemInfo.supportsVertexPrograms.ToString ());
		si.Add ("supportsVibration: ", SystemInfo.supportsVibration.ToString ());
		si.Add ("systemMemorySize: ", SystemInfo.systemMemorySize.ToString ());
		
		siread = true;
	}
	
	void OnGUI ()
	{
		if (!siread) {
			return;
		}
		r = new Rect (0, 0, Screen.width, Screen.height - 30);
		GUILayout.BeginArea (r);
		// The scroll offset is kept in scrollpos between passes, so the list stays where the user
		// left it.
		scrollpos = GUILayout.BeginScrollView (scrollpos);
		
		foreach (KeyValuePair <string, object> item in si) {
			GUILayout.Label (item.Key + item.Value.ToString ());
		}
		
		GUILayout.EndScrollView ();
		GUILayout.EndArea ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!siread) {
			return;
		}
		
		if (Input.GetKeyUp (KeyCode.F10)) {
			// Invoke finds the method by its name, so renaming SaveInfo breaks this call without a
			// compile error.
			Invoke ("SaveInfo", 0.5f);
		}
	}
	
	void SaveInfo ()
	{
		// A save still running makes later calls return here.
		if (saving) {
			return;
		}
		saving = true;
		StringBuilder sb = new StringBuilder ();
		foreach (KeyValuePair <string, object> item in si) {
			// Concatenating key and value gives the same text as the on-screen label, one property
			// per line.
			sb.AppendLine (item.Key + item.Value);
		}
		
		try {
			// If writing throws, for example because the device name holds characters a file name
			// cannot, finally still clears saving and the exception propagates.
			File.WriteAllText (Application.dataPath + "/" + SystemInfo.deviceName + ".txt", sb.ToString ());
		} finally {
			saving = false;
		}
	}
}
