using UnityEngine;

// The mouse pointer is being replaced to avoid the standard ugly mouse pointer rendered
// by Windows OS

public class CMousePointer : MonoBehaviour {	
	public Texture2D cursor;
	public int cursorSizeX = 32;
	public int cursorSizeY = 32;
	
	public static bool showCursor = false;
	private bool needUnloadResources = false;
	
	/// <summary>
	/// Loads the bundled "custom_pointer" texture and marks it so RestoreMousePointer unloads it
	/// again.
	/// </summary>
	public void SetMousePointerTexture()
	{
		Texture2D customCursor = Resources.Load("custom_pointer", typeof(Texture2D)) as Texture2D;
		needUnloadResources = customCursor != null;
		this.SetMousePointerTexture(customCursor);
	}
	
	public void SetMousePointerTexture(Texture2D pointer)
	{
		// A null texture leaves the pointer state unchanged, so the system pointer stays visible.
		if (pointer != null)
		{
			cursor = pointer;
			// Hide default Mouse Pointer
			Screen.showCursor = false;
			
			// Enable the Renderer 
			showCursor = true;
		}
	}
	
	public void RestoreMousePointer()
	{
		// Disable the Renderer 
		showCursor = false;
		
		// Show default Mouse Pointer
		Screen.showCursor = true;
		if (needUnloadResources)
		{
			Resources.UnloadAsset(cursor);
			needUnloadResources = false;
		}
		cursor = null;
	}		
	
	void OnGUI()
	{
        if (showCursor)
        {
            Vector3 pos = Input.mousePosition;
            // GUI coordinates start at the top left while Input.mousePosition starts at the bottom
            // left, so y is flipped.
            GUI.DrawTexture(new Rect(pos.x, Screen.height - Input.mousePosition.y, cursorSizeX, cursorSizeY), cursor);
        }
	}
}
