/// <summary>
/// App-wide names: PlayerPrefs keys, links, object paths, messages and window ids.
/// </summary>
public static class Constants
{
	// PlayerPrefs keys
	public const string KEY_MODEL_INDEX = "KEY_MODEL_INDEX";
	public const string KEY_CAMERA_MODE = "KEY_CAMERA_MODE";
	public const string KEY_MARKER_CHOICE = "KEY_MARKER_CHOICE";
	public const string KEY_GALLERY_INDEX = "KEY_GALLERY_INDEX";
	public const string KEY_IS_RATING_DONE = "KEY_IS_RATING_DONE";
	public const string KEY_LAUNCH_COUNT = "KEY_LAUNCH_COUNT";
	public const string KEY_FIRST_RUN = "KEY_FIRST_RUN";
	public const string KEY_SBS_HELP_DONT_SHOWAGAIN = "KEY_SBS_HELP_DONT_SHOWAGAIN";

	// Links
	public const string PLAYSTORE_APPLINK = "market://details?id=com.elab.dental";
	public const string URL_GET_SHOWCASE_DATA = "http://api.elab.example/showcase/get_showcase.php";

	// Scene paths (GameObject.Find)
	public const string MAINCAM_NAME = "/Main Camera";

	// Messages
	public const string NO_PERMISSION_MSG = "You do not have permission to use this feature.\nPlease contact support to enable it.";

	// IMGUI window ids
	public const int WND_ID_SHOWCASE = 2001;
}
