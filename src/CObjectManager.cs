/*
 * Keeps one lazily created manager that maps each registered GameObject to a CObjectData flag, so
 * pooled objects are hidden and shown again rather than rebuilt. The static methods forward to the
 * instance. Lookups of objects never added are ignored, and IsReleased reports false for them.
 */
using UnityEngine;
using System.Collections;

public class CObjectManager : MonoBehaviour {
	private static CObjectManager _instance = null;
	
	private Hashtable _objects = null;
	
	private CObjectManager() {}

	static CObjectManager() {}

	public static CObjectManager Instance {
		get {
			if (_instance == null) {
                // An existing manager found in the scene is used as it is; either way it is initialized here.
                _instance = FindObjectOfType(typeof(CObjectManager)) as CObjectManager;
				if (!_instance) {
					GameObject go = new GameObject();

					go.name = "__ObjectManager";
					_instance = go.AddComponent<CObjectManager>();
					DontDestroyOnLoad(go);
				}
				_instance.Initialize();
			}
			
			return _instance;
		}
	}
	private void Initialize () {
		_objects = new Hashtable();
	}

	public void OnApplicationQuit() {
		// Clearing _instance lets the next access find or create a manager and start a fresh,
		// empty table.
		Destroy(_instance);
		_instance = null;
	}
	
	public static void AddObject(GameObject pObject) {
		Instance._addObject(pObject);
	}
	
	public static void Release(GameObject pObject) {
		Instance._release(pObject);
	}
	
	public static bool IsReleased(GameObject pObject) {
        return Instance._isReleased(pObject);
	}
	
	public static void Acquire(GameObject pObject) {
		Instance._acquire(pObject);
	}

	private void _addObject(GameObject pObject) {
		// Hashtable.Add throws on a key that is already present or null, so each GameObject can be
		// registered only once.
		_objects.Add(pObject, new CObjectData());
	}
	
	private void _release(GameObject pObject) {
		CObjectData objData = (CObjectData) _objects[pObject];
		if (objData != null)
			objData.Release(pObject);
	}
	
	private bool _isReleased(GameObject pObject) {
		CObjectData objData = (CObjectData) _objects[pObject];
		return (objData != null)? objData.IsReleased(pObject) : false;
	}
	
	private void _acquire(GameObject pObject) {
		CObjectData objData = (CObjectData) _objects[pObject];
		if (objData != null)
			objData.Acquire(pObject);
	}
}

public class CObjectData {
	private bool _released;
	
	public CObjectData() {}
	
	public void Release(GameObject pGameObject) {
		// Release only deactivates; the object stays in the table, so Acquire can bring it back
		// unchanged.
		pGameObject.SetActive(false);
		_released = true;
	}
	
	public void Acquire(GameObject pGameObject) {
		pGameObject.SetActive(true);
		_released = false;
	}
	
	public bool IsReleased(GameObject pGameObject) {
		return _released;
	}
}
