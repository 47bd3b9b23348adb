/// <summary>
/// One experiment step: the keys of the prefabs it adds (see AssetManager.GetExperimentAssets).
/// </summary>
public class _JStep {
	public string[] stepPrefabs;
}
