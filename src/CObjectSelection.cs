using UnityEngine;

public class CObjectSelection : MonoBehaviour {
    public static CObjectSelection Instance;

    static bool Inited = false;

    /// <summary>
    /// Instance is set in the constructor, so it refers to the most recently constructed component.
    /// </summary>
    CObjectSelection() { Instance = this; }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static bool IsInited()
    {
        return Inited;
    }

    public static void Init()
    {
        Inited = true;
    }
}
