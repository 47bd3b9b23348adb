/// <summary>
/// IMGUI window ids.
/// </summary>
public static class IDS
{
	public const int WND_STATUS = 2002;
}
