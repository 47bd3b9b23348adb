/// <summary>
/// Decides whether pointer hover may highlight a model's parts (CHighlight).
/// </summary>
public static class HighlightManager
{
	private static bool inited = false;

	public static void Init()
	{
		inited = true;
	}

	/// <summary>
	/// True while a model is open and the user is neither drawing on it nor in stereo (SBS) view.
	/// </summary>
	public static bool CanHighlight
	{
		get
		{
			var gui = GUIController.Instance;
			return inited && gui != null && ProjectManager.CurrentProject != null
				&& !gui.IsInDrawingMode
				&& gui.selectedMode != GUIController.EnumSelectionMode.SBSMode;
		}
	}
}
