using UnityEngine;
using System.Collections;

using System.IO;


//this example script will load a file asynchronously onto the desktop player
//this example will also cache the file onto the device
public class CachingLoadingExample : MonoBehaviour {

	//note that if we are going to use this will mind that the url should be something like the following
	//file:///C:/file.unity3d
	public string url;
	
	//if we increment the version it will be redownloaded
	public int version = 0;

	void Start()
	{
		url = Directory.GetCurrentDirectory()+"/Bundles/apple.unity3d";

	}

	IEnumerator Download()
	{
		Debug.Log("url path :"+url);
		// The cache is keyed by url and version, so the same pair reuses the cached bundle; using
		// disposes the request when the block ends.
		using (WWW www = WWW.LoadFromCacheOrDownload(url, version))
		{
			yield return www;
			// On error nothing is instantiated.
			if(www.error == null)
			{
				AssetBundle bundle = www.assetBundle;
	
				Debug.Log("objects there : "+bundle.mainAsset.name.Length);
				Object.Instantiate(bundle.mainAsset);
				bundle.Unload(false);
			}
		}
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(10, 10, 50, 30), "Load"))
		{
			StartCoroutine(Download());
		}
	}
}
