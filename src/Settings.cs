using UnityEngine;

/// <summary>
/// Runtime settings shared between scripts: the AR marker currently tracked.
/// </summary>
public class Settings : MonoBehaviour
{
	public static Settings Instance;

	public string currentMarkerName = string.Empty;

	private Settings()
	{
		Instance = this;
	}
}
