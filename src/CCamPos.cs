using UnityEngine;

/// <summary>
/// Camera pose for an order: local position and euler angles; all zero means "leave the camera".
/// </summary>
public class CCamPos {
	public CCamPos() {}

	public Vector3 Position;
	public Vector3 Rotation;

	public bool IsDefault() {
		return Position == Vector3.zero && Rotation == Vector3.zero;
	}
}
