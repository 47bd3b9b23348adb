using UnityEngine;

/// <summary>
/// Marks the main camera while a project plays in the AR preview.
/// </summary>
public class ARPreview : MonoBehaviour {
}
