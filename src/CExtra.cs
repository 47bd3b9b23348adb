using UnityEngine;

/// <summary>
/// Tags a pooled scene object with its item id, its CObject wrapper and its kind.
/// </summary>
public class CExtra : MonoBehaviour {
	public int Id;
	public CObject AttachedObject;
	public EnumObjectType ObjectType;
}
