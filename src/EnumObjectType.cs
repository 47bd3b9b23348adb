/// <summary>
/// Kind of scene object a CObject wraps.
/// </summary>
public enum EnumObjectType {
	UNKNOWN,
	EXPERIMENT,
	TEXT,
	EXPLOSIVE
}
