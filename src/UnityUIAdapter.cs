using UnityEngine;

/// <summary>
/// Scene glue between uGUI and the controllers; nothing of it is called from code.
/// </summary>
public class UnityUIAdapter : MonoBehaviour
{
}
