/// <summary>
/// The UI's tool bars (TTGUIHandler.EnableBar).
/// </summary>
public enum EnumBars
{
	LEFT_BAR,
	RIGHT_BAR,
	TOP_BAR,
	BOTTOM_BAR
}
