using UnityEngine;

/// <summary>
/// The device location sent with the device registration.
/// </summary>
public class CLocation : MonoBehaviour
{
	public static CLocation Instance;

	private CLocation()
	{
		Instance = this;
	}

	// Stand-in for Input.location: no location service here, so there is never a fix and both read 0.
	public float GetLatitude() { return 0f; }
	public float GetLongitude() { return 0f; }
}
