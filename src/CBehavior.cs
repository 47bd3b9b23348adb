using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tweens an item plays when its order comes: any of POSITION, ROTATION and SCALE (listed in
/// Types), each from a start to an end value over its duration in seconds.
/// </summary>
public class CBehavior {
	public const string POSITION = "POSITION";
	public const string ROTATION = "ROTATION";
	public const string SCALE = "SCALE";

	public CBehavior() {
		Types = new List<string>();
		FromRotation = ToRotation = Quaternion.identity;
		FromScale = ToScale = Vector3.one;
		PositionDuration = RotationDuration = ScaleDuration = 1f;
		Easing = "linear";
	}

	public List<string> Types { get; set; }
	public Vector3 FromPosition { get; set; }
	public Vector3 ToPosition { get; set; }
	public Quaternion FromRotation { get; set; }
	public Quaternion ToRotation { get; set; }
	public Vector3 FromScale { get; set; }
	public Vector3 ToScale { get; set; }
	public float PositionDuration { get; set; }
	public float RotationDuration { get; set; }
	public float ScaleDuration { get; set; }
	// iTween ease type name, e.g. "linear", "easeOutQuad"
	public string Easing { get; set; }

	public bool ContainsType(string pType) {
		return Types != null && Types.Contains(pType);
	}
}
