using UnityEngine;

/// <summary>
/// Sits on the main camera; GUIController only keeps a reference to it.
/// </summary>
public class AssetDownloader : MonoBehaviour
{
}
