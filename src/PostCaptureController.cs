using UnityEngine;

/// <summary>
/// Holds the picture just captured for the share canvas.
/// </summary>
public class PostCaptureController : MonoBehaviour
{
	public static PostCaptureController Instance;

	public string screenshotPath = string.Empty;

	private PostCaptureController()
	{
		Instance = this;
	}
}
