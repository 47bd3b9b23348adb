using UnityEngine;

/// <summary>
/// Starts and ends the previews of the current project on the main camera.
/// </summary>
public static class LoadPreview {

	/// <summary>
	/// Plays the first step from its first order in the 3D view.
	/// </summary>
	public static void DT_Preview() {
		GUIController gui = GUIController.Instance;
		gui.mCurrentStep = 0;
		gui.InitStep(0, 0);
		gui.PrepareStep(0, 0);

		GameObject cam = GameObject.Find(Constants.MAINCAM_NAME);
		if (cam != null && cam.GetComponent<DTPreview>() == null)
			cam.AddComponent<DTPreview>();
	}

	public static void Close_AR_Preview() {
		GameObject cam = GameObject.Find(Constants.MAINCAM_NAME);
		if (cam == null)
			return;
		ARPreview preview;
		while ((preview = cam.GetComponent<ARPreview>()) != null)
			Object.DestroyImmediate(preview);
	}
}
