using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Builds and keeps one scene object (CObject) per item id: a text item (non-empty Text) through
/// MakeTTF, any other from the project bundle's prefab named after its AssetId.
/// </summary>
public static class IOManager {
	private static Dictionary<int, CObject> objects = new Dictionary<int, CObject>();

	public static void Init() {
		objects.Clear();
	}

	public static CObject CreateObject(CItem item) {
		CObject obj = GetInstantiatedObject(item.ItemId);
		if (obj)
			return obj;

		if (!string.IsNullOrEmpty(item.Text)) {
			Dictionary<string, object> ttf = new Dictionary<string, object>();
			ttf["text"] = item.Text;
			ttf["size"] = (double)item.FontSize;
			obj = new CObject(item.ItemId, JsonMapper.ToJson(ttf), EnumObjectType.TEXT);
		} else {
			GameObject prefab = (GUIController.ProjectAssetBundle == null) ? null :
				GUIController.ProjectAssetBundle.Load(item.AssetId, typeof(GameObject)) as GameObject;
			if (prefab == null) {
				Debug.LogError(string.Format("FAILED TO LOAD ASSET \"{0}\" OF ITEM {1}", item.AssetId, item.ItemId));
				return null;
			}
			obj = new CObject(item.ItemId, prefab.transform);
			obj.gameObject.name = prefab.name;	// the callers look objects up by the prefab's name, not "(Clone)"
		}
		objects[item.ItemId] = obj;
		return obj;
	}

	public static CObject GetInstantiatedObject(int itemId) {
		CObject obj;
		return objects.TryGetValue(itemId, out obj) ? obj : null;
	}

	public static CObject ReleaseObject(int itemId) {
		CObject obj = GetInstantiatedObject(itemId);
		if (obj)
			obj.Release();
		return obj;
	}

	public static void ReleaseAll() {
		foreach (CObject obj in objects.Values)
			obj.Destroy();
		objects.Clear();
	}
}
