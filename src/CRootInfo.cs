/// <summary>
/// Grouping information of an item in the editor's data model; the player reads none of it.
/// </summary>
public class CRootInfo {
	public CRootInfo() {}
}
