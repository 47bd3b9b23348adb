/*
 * Loads the part titles of the opened model from a JSON file named after the model and answers
 * title lookups by part name. LoadModelResources replaces the whole table on each call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The opened model's texts, read from its resource file &lt;ContentDir&gt;&lt;model&gt;.json:
/// {"titles":{"partName":"Title", ...}}.
/// </summary>
public class LanguageManager : MonoBehaviour {
	public static LanguageManager Instance;

	private Dictionary<string, string> titles = new Dictionary<string, string>();

	private LanguageManager() {
		Instance = this;
	}

	public void LoadModelResources(string modelName) {
		// Cleared first, so a missing or unreadable file leaves no titles and GetTitle returns
		// null for every part.
		titles.Clear();
		// The path is a plain concatenation: ContentDir "C:/content/" and model "heart" give
		// "C:/content/heart.json".
		string path = GUIController.Instance.ContentDir + modelName + ".json";
		if (!File.Exists(path)) {
			Debug.LogWarning("No model resources: " + path);
			return;
		}
		try {
			JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
			JsonData list = data["titles"];
			// A non-string value throws inside the loop; the exception is caught, and titles read
			// before it stay in the table.
			foreach (string part in list.Keys)
				titles[part] = (string)list[part];
		}
		catch (Exception ex) {
			Debug.LogError(string.Format("BAD MODEL RESOURCES \"{0}\": {1}", path, ex.Message));
		}
	}

	public string GetTitle(string partName) {
		string title;
		return (partName != null && titles.TryGetValue(partName, out title)) ? title : null;
	}
}
