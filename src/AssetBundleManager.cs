using UnityEngine;

/// <summary>
/// Unloads the project's asset bundle.
/// </summary>
public static class AssetBundleManager {
	public static void UnloadAllObjects(bool unloadAllLoadedObjects) {
		if (GUIController.ProjectAssetBundle != null) {
			GUIController.ProjectAssetBundle.Unload(unloadAllLoadedObjects);
			GUIController.ProjectAssetBundle = null;
		}
	}
}
