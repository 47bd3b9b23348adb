using UnityEngine;

/// <summary>
/// Marks the main camera while a project plays in the 3D (desktop) preview.
/// </summary>
public class DTPreview : MonoBehaviour {
}
