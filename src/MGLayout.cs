/// <summary>
/// Base of the IMGUI layouts (CLayout).
/// </summary>
public class MGLayout
{
}
