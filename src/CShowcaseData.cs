/*
 * Plain classes that LitJson fills from the showcase JSON; each item object can also download its
 * own image texture when asked through LoadImage.
 */
using System.Collections;
using UnityEngine;

public class CShowcaseData {
    public CShowcaseDataItem[] data;
}

public class CShowcaseDataItem {
    public string imagepath;
    public string userid;
    public Texture2D image;
    bool isLoadActive = false;

    public void LoadImage (MonoBehaviour context) {
        if (!isLoadActive) {
            context.StartCoroutine (LoadImageAsync ());
        }
    }

    /// <summary>
    /// Runs on the MonoBehaviour passed to LoadImage; the flag blocks duplicate requests until the
    /// download finishes and image is set.
    /// </summary>
    IEnumerator LoadImageAsync () {
        isLoadActive = true;
        WWW www = new WWW (imagepath);
        yield return www;
        image = www.texture;
        www.Dispose ();
        isLoadActive = false;
    }
}
