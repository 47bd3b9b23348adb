/*
 * Gives name-based lookups of prefabs and audio clips from the project's asset bundle. Both
 * accessors return the same shared BundleAssets. Every load goes through
 * GUIController.ProjectAssetBundle and returns null when no bundle is set, when the name is empty,
 * or when the asset is not of the requested type.
 */
using UnityEngine;

/// <summary>
/// Named assets of the loaded project bundle (GUIController.ProjectAssetBundle).
/// </summary>
public static class AssetManager {
	public class BundleAssets {
		public GameObject GetPrefab(string assetId, string key) {
			return Load(key, typeof(GameObject)) as GameObject;
		}

		public AudioClip GetClip(string clipName) {
			return Load(clipName, typeof(AudioClip)) as AudioClip;
		}

		private static Object Load(string name, System.Type type) {
			if (GUIController.ProjectAssetBundle == null || string.IsNullOrEmpty(name))
				return null;
			return GUIController.ProjectAssetBundle.Load(name, type);
		}
	}

	private static BundleAssets assets = new BundleAssets();

	public static BundleAssets GetExperimentAssets() {
		return assets;
	}

	public static BundleAssets GetSoundAssets() {
		return assets;
	}
}
