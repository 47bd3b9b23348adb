// Stand-in for FlyingText3D and TTFText: text objects that hold their text, size and material (no mesh).
using UnityEngine;

public static class FlyingText
{
	public static GameObject GetObject(string text, Material material, Material edgeMaterial, float size, float extrusion, int resolution, Vector3 pos, Quaternion rot)
	{
		var go = new GameObject(string.IsNullOrEmpty(text) ? "FlyingText" : text);
		go.transform.localPosition = pos;
		go.transform.localRotation = rot;
		// The edgeMaterial and resolution arguments are ignored in this stub, unlike FlyingText3D,
		// which uses them to build the text mesh.
		var ft = go.AddComponent<FlyingTextObject>();
		ft.text = text ?? "";
		ft.size = size;
		ft.extrusion = extrusion;
		ft.material = material ?? new Material(Shader.Find("Diffuse")) { color = Color.white };
		go.AddComponent<MeshRenderer>().material = ft.material;
		return go;
	}

	public static void UpdateObject(GameObject go, string text)
	{
		var ft = go.GetComponent<FlyingTextObject>();
		if (ft)
			ft.text = text ?? "";
		go.name = string.IsNullOrEmpty(text) ? "FlyingText" : text;
	}
}

public class FlyingTextObject : MonoBehaviour
{
	public string text;
	public float size, extrusion;
	public Material material;
}

public class TTFText : MonoBehaviour
{
	public string Text { get; set; }
	public float Size { get; set; }
}
