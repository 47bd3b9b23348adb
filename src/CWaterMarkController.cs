/*
 * Shows or hides a watermark container and its shadow together; both start hidden at Start.
 */
using UnityEngine;
using System.Collections;

public class CWaterMarkController : MonoBehaviour {
    public static CWaterMarkController Instance;
    public GameObject container, shadow;

    CWaterMarkController () { Instance=this; }

	// Use this for initialization
	void Start () {
        container.SetActive (false);
        shadow.SetActive (false);
	}

    public void EnableWaterMark (bool enable)
    {
        if (container != null) {
            StartCoroutine (ShowWaterMark (enable));
        }
    }

    /// <summary>
    /// StartCoroutine runs the body up to its first yield straight away, so the change applies
    /// during the EnableWaterMark call.
    /// </summary>
    IEnumerator ShowWaterMark (bool show)
    {
        container.SetActive (show);
        shadow.SetActive (show);
        yield return null;
    }
}
