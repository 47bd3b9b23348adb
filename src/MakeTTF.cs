/*
 * Builds a "text_object" carrying TTFText from a small JSON spec. Through the ref parameters the
 * caller gets back the text and size that were actually used.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Builds 3D text objects (TTFText) from {"text":"...","size":2}.
/// </summary>
public class MakeTTF : MonoBehaviour {
	public static MakeTTF Instance;

	private MakeTTF() {
		Instance = this;
	}

	public GameObject GenerateTTF(string json, ref string text, ref float fontSize) {
		JsonData data = JsonMapper.ToObject(json);
		if (data.Keys.Contains("text"))
			text = (string)data["text"];
		if (data.Keys.Contains("size")) {
			JsonData size = data["size"];
			// An integer or double size is taken as given, for example {"size":2} gives 2f; any
			// other type, such as "2" as a string, keeps the caller's fontSize.
			fontSize = size.IsInt ? (int)size : size.IsDouble ? (float)(double)size : fontSize;
		}

		GameObject go = new GameObject("text_object");
		TTFText ttf = go.AddComponent<TTFText>();
		ttf.Text = text;
		ttf.Size = fontSize;
		return go;
	}
}
