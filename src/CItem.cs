/*
 * Holds one scene item's serializable settings: asset, material and texture overrides, text,
 * transform, entry, exit and common animations and sounds, light parameters and a video source.
 * Beyond plain data, it decides whether the item counts as video and can start that video on the
 * CObject that IOManager returns for ItemId, with the sound sent through the main camera.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CItem {
	/// <summary>
	/// Leaves behavior, ExpandedTable and DataTable null; only the two-argument constructor creates
	/// the two dictionaries, so code reaching an item built this way has to allow for null tables.
	/// </summary>
	public CItem() {}
	public CItem(int id, CBehavior pBehavior) {
		ItemId = id;
		behavior = pBehavior;
		OrderNo = 0;
		// Both tables start empty for each new item and are keyed by int.
		ExpandedTable = new Dictionary<int, bool>();
		DataTable = new Dictionary<int, CCharController.CharTrans>();
	}

	public int ItemId { get; set; }
	public string AssetId { get; set; }
	public string BillboardImage { get; set; }
	public bool HasCustomMaterialColor { get; set; }
    public Color MaterialColor { get; set; }
	public bool HasCustomTexture { get; set; }
    public string CustomTexture { get; set; }
    public Vector2 TextureTiling { get; set; }
	public CBehavior behavior { get; set; }
	public string Text { get; set; }
	public float FontSize { get; set; }
	public Vector3 Position { get; set; }
	public Vector3 Scale { get; set; }
	public Quaternion Rotation { get; set; }
	public CAnimation EntryAnimation { get; set; }
	public CAnimation ExitAnimation { get; set; }
	public CAnimation CommonAnimation { get; set; }
	/// <summary>
	/// The double negation goes through whatever bool or negation operator CAnimation defines, so
	/// each flag is true when that conversion counts the animation as present, and false for null.
	/// </summary>
	public bool HasEntryAnimation { get { return !!EntryAnimation; } }
	public bool HasExitAnimation { get { return !!ExitAnimation; } }
	public bool HasCommonAnimation { get { return !!CommonAnimation; } }
	public CSound EntrySound { get; set; }
	public CSound ExitSound { get; set; }
	public int OrderNo { get; set; }
	public string Video { get; set; }
	public bool HasCustomVideoTexture { get; set; }
    public string CustomVideoTexture { get; set; }
    public bool HasCustomMaterial { get; set; }
    public string CustomMaterialName { get; set; }
	public float LightRange { get; set; }
	public float LightSpotAngle { get; set; }
	public Color LightColor { get; set; }
	public float LightIntensity { get; set; }
	public bool LightShadowEnabled { get; set; }
	public float LightShadowStrength { get; set; }
	public float LightShadowBias { get; set; }
    public CRootInfo RootInfo { get; set; }
    public bool Copied { get; set; }

    // fields that tell us stuff about the item in the data model
    public bool HasDependents { get; set; }
    public Dictionary<int, bool> ExpandedTable { get; set; }
    public Dictionary<int, CCharController.CharTrans> DataTable { get; set; }
    
    // callback for after JSON is deserialized
    public void OnDeserialize() {
		// this is here for any possible fixups
	}
    
    /// <summary>
    /// Either condition is enough: an empty Video with HasCustomVideoTexture set still counts as a
    /// video item.
    /// </summary>
    public bool IsVideoItem() {
        if (!string.IsNullOrEmpty(Video))
            return true;
        if (HasCustomVideoTexture)
            return true;
        return false;
    }

    /// <summary>
    /// Returns early for non-video items; otherwise plays the bundle's movie named Video, its sound
    /// through the main camera's AudioSource.
    /// </summary>
    public void PlayVideo() {
        if (!IsVideoItem())
            return;

		CObject obj = IOManager.GetInstantiatedObject(ItemId);
		MovieTexture movie = GUIController.ProjectAssetBundle.Load(Video, typeof(MovieTexture)) as MovieTexture;
		// The !obj test uses CObject's null-to-bool conversion, so a missing instantiated object
		// or a bundle without a MovieTexture of that name ends the call before anything plays.
		if (!obj || movie == null)
			return;
		movie.Play();
		// the movie's sound goes through the main camera's source, which ClearStep stops
		Camera cam = CTools.GetMainCamera();
		// Each of the camera, its AudioSource and the movie's clip is checked, so a silent movie
		// or a camera without a source still plays its picture.
		if (cam != null && cam.audio != null && movie.audioClip != null) {
			cam.audio.clip = movie.audioClip;
			cam.audio.Play();
		}
	}

	/// <summary>
	/// Lets callers write if (item) or !item as a null test.
	/// </summary>
	public static implicit operator bool(CItem pItem) {
		return pItem != null;
	}
}
