/*
 * Lets the user type a name that is rebuilt as 3D text on the cake object held in parent. When
 * allowEditText is true, OnGUI draws a centered text field with OK and Cancel image buttons, and
 * OK calls ChangePersonName. ChangePersonName destroys the current "TextObject"-tagged object and
 * builds a new FlyingText object. The material comes from the cake's name and the position from
 * parent's name. The tag links Start, CreateTextObj and ChangePersonName, because the old object
 * is found by tag and not by reference.
 */
using UnityEngine;

public class EditCakeText : MonoBehaviour {

	public static EditCakeText Instance;

	public bool allowEditText = false;
	
	public GameObject parent;
	public GUISkin skin;
	private GameObject textObject;
	private float screenwidth;
	private float screenheight;
	public Texture2D texOk;
	public Texture2D texOkActive;
	public Texture2D texCancel;
	public Texture2D texCancelActive;
	private GUIStyle styleOk;
	private GUIStyle styleCancel;
	private Rect rect_wnd;
	/// <summary>
	/// Fixed 320x130 area used only by gui_window.
	/// </summary>
	private Rect rect_area = new Rect(10, 10, 320, 130);
	private string personName = string.Empty;
	/// <summary>
	/// Filled in the Inspector. GetMaterial indexes up to 3, so a name that matches "04" needs four
	/// entries, and any call needs at least one.
	/// </summary>
	public Material[] texMat = new Material[0];

#region INIT
	private EditCakeText()
	{
		Instance = this;
	}
		
	// Use this for initialization
	void Start () {
		// Creates an empty text object at startup. Its tag is what lets ChangePersonName find and
		// replace it later.
		textObject = FlyingText.GetObject(string.Empty, null, null, 0.2f, 0.03f, 4, new Vector3(0.105f, 3.7f, -0.4987f), Quaternion.Euler(new Vector3(90, 0, 0)));
		textObject.tag = "TextObject";

		textObject.transform.localScale = new Vector3(3, 3, 3);
		textObject.transform.localPosition = new Vector3(0.105f, 3.7f, -0.4987f);
		textObject.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));

		screenwidth = CTools.GetVirtualScreenWidth();
		screenheight = CTools.GetVirtualScreenHeight();
		// Centers a 340x150 box in virtual screen units. A 1024x768 virtual screen gives x = 342
		// and y = 309.
		rect_wnd = new Rect((screenwidth - 340) / 2, (screenheight - 150) / 2, 340, 150);

		//style initialize
		styleOk = GetMyStyle(texOk, texOkActive);
		styleCancel = GetMyStyle(texCancel, texCancelActive);
	}
#endregion

#region GUI_STYLES
    private GUIStyle GetPlainStyle()
    {
        // Copies the skin style, so changing backgrounds here does not change the shared
        // "BtnStyle".
        return new GUIStyle(skin.GetStyle("BtnStyle"));
    }

    private GUIStyle GetMyStyle(Texture2D normaltex, Texture2D activetex)
    {
        GUIStyle style = GetPlainStyle();
        style.normal.background = normaltex;
        style.active.background = activetex;
        return style;
    }
#endregion

    private void CreateTextObj(Material mat, float fontSize, Vector3 Pos)
    {
        // Parented to the cake, so Pos is in the cake's local space and the text moves with it.
        textObject = FlyingText.GetObject(string.Empty, mat, mat, fontSize, 0.03f, 4, Pos, Quaternion.Euler(new Vector3(90, 0, 0)));
		textObject.tag = "TextObject";
        textObject.transform.parent = parent.transform;
        textObject.transform.localScale = new Vector3(3, 3, 3);
        textObject.transform.localPosition = Pos;
		textObject.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
    }

    private Material GetMaterial(GameObject cake)
    {
        // Checks are made in order, and the first matching digit tag wins. A name with no tag
        // falls back to texMat[0].
        if (cake.name.Contains("01"))
            return texMat[0];
        else if (cake.name.Contains("02"))
            return texMat[1];
        else if (cake.name.Contains("03"))
            return texMat[2];
        else if (cake.name.Contains("04"))
            return texMat[3];
        return texMat[0];
    }

    private Vector3 GetTextPosition()
    {
        // Substring checks run in order, and names matching none get a default position.
        // Reordering the checks changes which position a name like "chocolate_strawberry" gets.
        if (parent.name.Contains("chocolate"))
            return new Vector3(0.105f, 1.38f, -0.687f);
        else if (parent.name.Contains("pista"))
            return new Vector3(0.105f, 1.65f, -0.987f);
        else if (parent.name.Contains("blueberry"))
            return new Vector3(0.0380f, 1.8f, -0.871272f);
        else if (parent.name.Contains("strawberry"))
            return new Vector3(-0.111f, 2.24f, -0.9486f);
        else if (parent.name.Contains("vanilla"))
            return new Vector3(0.105f, 0.737f, -0.777f);
        else if (parent.name.Contains("orange"))
            return new Vector3(-0.009f, 0.685f, -0.98f);
        else if (parent.name.Contains("doll"))
            return new Vector3(0.105f, 3.69f, -0.44f);
        return new Vector3(0.105f, 2.24f, -0.987f);
    }

    private void ChangePersonName(string name)
    {
        // Only the first object with the tag is destroyed. Destroy is deferred, so the old object
        // lasts until the end of the frame.
        GameObject oldTextObject = GameObject.FindGameObjectWithTag("TextObject");
        if (oldTextObject)
        {
			Debug.Log("text name:" + oldTextObject.name);
            Destroy(oldTextObject);
        }
        textObject = null;
        
        Material mat = GetMaterial(parent);
        Vector3 Pos = GetTextPosition();

        // Names under 9 characters use size 0.18 and longer ones use 0.12, so "Birthday!!" (10
        // characters) gets the smaller size.
        if (name.Length < 9)
        {
            CreateTextObj(mat, 0.18f, Pos);
        }
        else
        {
            CreateTextObj(mat, 0.12f, Pos);
        }

        FlyingText.UpdateObject(textObject, name);
    }

    private void OnGUI()
    {
        if (!allowEditText) return;

        // rect_wnd is measured in the units from CTools.GetVirtualScreenWidth/Height, so the
        // virtual scaling is applied before drawing.
        GUI.skin = skin;
        CTools.VirtualScreenScale();

        gui_add_msg();
    }

    private void gui_add_msg()
    {
        GUILayout.BeginArea(rect_wnd, string.Empty, "WindowStyle");

		GUILayout.BeginVertical();
        GUILayout.Space(20);
        // personName survives between openings, so the field shows the last entry.
        personName = GUILayout.TextField(personName);
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();
        // Each button is sized to its texture, so the art is drawn unscaled.
        if (GUILayout.Button(string.Empty, styleCancel, GUILayout.Width(texCancel.width), GUILayout.Height(texCancel.height)))
        {
            allowEditText = false;
        }
        GUILayout.Space(20);
        if (GUILayout.Button(string.Empty, styleOk, GUILayout.Width(texOk.width), GUILayout.Height(texOk.height)))
        {
            allowEditText = false;
            ChangePersonName(personName);
        }
		GUILayout.FlexibleSpace();

		GUILayout.EndHorizontal();

		GUILayout.Space(20);
		GUILayout.EndVertical();

        GUILayout.EndArea();
    }

    /// <summary>
    /// Laid out as a GUI.Window callback: OK comes before Cancel, and the closing DragWindow call
    /// lets the whole window be dragged.
    /// </summary>
    private void gui_window(int wndId)
    {
        GUILayout.BeginArea(rect_area, string.Empty, "WindowStyle");
		
		GUILayout.BeginVertical();
        GUILayout.Space(30);
        personName = GUILayout.TextField(personName);
        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();

        GUILayout.FlexibleSpace();
        if (GUILayout.Button(string.Empty, styleOk))
        {
            allowEditText = false;
            ChangePersonName(personName);
        }
        GUILayout.Space(20);
        if (GUILayout.Button(string.Empty, styleCancel))
        {
            allowEditText = false;
        }
        GUILayout.FlexibleSpace();

		GUILayout.EndHorizontal();
		
		GUILayout.Space(20);
		GUILayout.EndVertical();

        GUILayout.EndArea();
        GUI.DragWindow();
    }
}
