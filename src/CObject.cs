/*
 * Wraps one pooled scene GameObject built in one of three ways: cloned from a prefab, generated
 * from JSON text by MakeTTF, or assembled from an experiment's per-step prefabs. Each build adds a
 * CExtra component pointing back to this wrapper and registers the object with CObjectManager; a
 * build call on an already released object reacquires it instead. Release hides the object through
 * the manager, while Destroy removes it and clears the fields. For experiments, curStep counts how
 * many steps have had their prefabs added as children.
 */
using System;
using UnityEngine;

public class CObject {
	private GameObject mGameObject;
	private Transform mPrefab;
	private _JExperiment mExperiment;
	private int mId;
	private string mAssetId;
	private EnumObjectType mObjectType;
	private string mJson;
	private string mText;
	private float mFontSize;
	
	/// <summary>
	/// Index of the next experiment step to add: 1 after the first build, equal to steps.Length
	/// once every step has been added.
	/// </summary>
	private int curStep = 0;

	public CObject(int id, Transform pPrefab) : this(id, pPrefab, EnumObjectType.UNKNOWN) {}

	public CObject(int pId, Transform pPrefab, EnumObjectType pObjectType) {
		mId = pId;
		mPrefab = pPrefab;
		mObjectType = pObjectType;
		mJson = null;
		mText = null;
		mFontSize = 2f;
		Instantiate();
	}
	
	public CObject(int id, string json, EnumObjectType pObjectType) {
		mId = id;
		mPrefab = null;
		mJson = json;
		mText = null;
		mFontSize = 2f;
	 	mObjectType = pObjectType;
		InstantiateWithJson();
	}

	public CObject(string pAssetId, int id, _JExperiment pExperiment, EnumObjectType pObjectType) {
		mAssetId = pAssetId;
		mId = id;
		mPrefab = null;
		mJson = null;
		mText = null;
		mExperiment = pExperiment;
		mFontSize = 2f;
		mObjectType = pObjectType;
		InstantiateWithExperiment();
	}

	// This will destroy the pool object
	public void Destroy() {
		// we have to clear out the children on an experiment object to prevent exceptions
		if (mObjectType == EnumObjectType.EXPERIMENT) {
			curStep = 0;
			for (int i=0; i<mGameObject.transform.childCount; i++) {
				UnityEngine.Object.DestroyImmediate(mGameObject.transform.GetChild(i).gameObject);
			}
		}
		if (mGameObject != null)
			UnityEngine.Object.DestroyImmediate(mGameObject);
		mPrefab = null;
		mExperiment = null;
		// Id -1 and type UNKNOWN mark the wrapper as spent; nothing here removes the object's
		// entry from CObjectManager.
		mId = -1;
		mAssetId = null;
		mObjectType = EnumObjectType.UNKNOWN;
		mJson = null;
		mText = null;

		curStep = 0;
	}

	public void Release() {
		// A second Release is a no-op. An object the manager does not know reads as not released,
		// so it reaches the manager's Release, which ignores it.
		if(CObjectManager.IsReleased(mGameObject)){
			return;
		}
		CObjectManager.Release(mGameObject);
		// we have to clear out the children on an experiment object to prevent exceptions
		if (mObjectType == EnumObjectType.EXPERIMENT) {
			curStep = 0;
			for (int i=0; i<mGameObject.transform.childCount; i++) {
				// Object.Destroy runs at the end of the frame. After this, a call to
				// InstantiateWithExperiment on the released object reacquires it and calls
				// NextStep with curStep 0, which rebuilds from step 0 and leaves curStep at 1.
				UnityEngine.Object.Destroy(mGameObject.transform.GetChild(i).gameObject);
			}
		}
	}
	
	public void Instantiate() {
		// An existing object is never cloned again; it is only reactivated if released.
		if (mGameObject != null) {
			if(CObjectManager.IsReleased(mGameObject)){
				CObjectManager.Acquire(mGameObject);
			}
			return;
		}
		
		Transform clone = UnityEngine.Object.Instantiate(mPrefab) as Transform;
		// The clone has no parent yet, so this local position is its world position. Assigning
		// transform.parent afterwards keeps the world position, leaving the clone at world (0, 0,
		// -6) under /HOLDER.
		clone.localPosition = new Vector3(0, 0, -6);
		mGameObject = clone.gameObject;
		GameObject go = CTools.GetBaseObject("/HOLDER");
		if (go != null)
			mGameObject.transform.parent = go.transform;
		
		CExtra extra = mGameObject.AddComponent<CExtra>();
		extra.Id = mId;
		extra.AttachedObject = this;
		extra.ObjectType = mObjectType;

		CObjectManager.AddObject(mGameObject);
	}
	
	public void InstantiateWithExperiment() {
		// Reacquires only when the object exists and is released. An existing object that is still
		// active falls through, and a new root is built and assigned over mGameObject.
		if (mGameObject != null && CObjectManager.IsReleased(mGameObject)) {
			CObjectManager.Acquire(mGameObject);
			if (mObjectType == EnumObjectType.EXPERIMENT)
				NextStep();
			return;
		}
		mGameObject = new GameObject(mExperiment.experimentTitle);
		// The root is placed at world origin before parenting, and the parent assignment keeps
		// that world position.
		mGameObject.transform.localPosition = Vector3.zero;
		GameObject go = CTools.GetBaseObject("/MarkerObject/Holder");
		if (go != null)
			mGameObject.transform.parent = go.transform;
		curStep = 0;	// reset to first step

		// get the first step data
		_JStep step = mExperiment.steps[curStep];
		foreach (string key in step.stepPrefabs) {
			GameObject experiment = AssetManager.GetExperimentAssets().GetPrefab(mAssetId, key);
			GameObject newStep = UnityEngine.Object.Instantiate(experiment) as GameObject;
			newStep.transform.parent = mGameObject.transform;
			// Each part is parented first and then given the prefab's local values, so it sits
			// relative to the experiment root as it did in the prefab.
			newStep.transform.localPosition = experiment.transform.localPosition;
			newStep.transform.localRotation = experiment.transform.localRotation;
			newStep.transform.localScale = experiment.transform.localScale;
		}
		
		// update for the next step
		curStep++;

		CExtra extra = mGameObject.AddComponent<CExtra>();
		extra.Id = mId;
		extra.AttachedObject = this;
		extra.ObjectType = mObjectType;

		CObjectManager.AddObject(mGameObject);
	}
	
	/// <summary>
	/// Adds the prefabs of step curStep; returns false once curStep reaches Length. With 4 steps,
	/// steps 1 to 3 can be added after the first build.
	/// </summary>
	public bool NextStep() {
		bool retVal = false;
		
		if (curStep < mExperiment.steps.Length) {
			_JStep step = mExperiment.steps[curStep];
			foreach (string key in step.stepPrefabs) {
				GameObject experiment = AssetManager.GetExperimentAssets().GetPrefab(mAssetId, key);
				GameObject newStep = UnityEngine.Object.Instantiate(experiment) as GameObject;
				newStep.transform.parent = mGameObject.transform;
				newStep.transform.localPosition = experiment.transform.localPosition;
				newStep.transform.localRotation = experiment.transform.localRotation;
				newStep.transform.localScale = experiment.transform.localScale;
			}
			
			curStep++;
			retVal = true;
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Length - 1, the steps that NextStep adds after the first build; 0 when there is no experiment.
	/// </summary>
	public int GetMaxSteps() {
		int val = 0;
		if(mExperiment != null){
			// A one-step experiment gives 0, matching NextStep, which has nothing left to add
			// after the first build.
			val = mExperiment.steps.Length - 1;
		}
		return val;
	}
	
	public void InstantiateWithJson() {
		if (mGameObject != null && CObjectManager.IsReleased(mGameObject)) {
			CObjectManager.Acquire(mGameObject);
			return;
		}
		// GenerateTTF receives mText and mFontSize by ref, so the text and size it settles on are
		// stored here; they start as null and 2 from the constructor.
		mGameObject = MakeTTF.Instance.GenerateTTF(mJson, ref mText, ref mFontSize);
		GameObject go = CTools.GetBaseObject("/MarkerObject/Holder");
		if (go != null)
			mGameObject.transform.parent = go.transform;
		
		CExtra extra = mGameObject.AddComponent<CExtra>();
		extra.Id = mId;
		extra.AttachedObject = this;
		extra.ObjectType = mObjectType;

		CObjectManager.AddObject(mGameObject);
	}
	
	public void UpdateObject(GameObject pNewObject) {
		// The old object is destroyed at once. No CExtra is added and nothing is registered with
		// CObjectManager for the new object.
		if (mGameObject)
			UnityEngine.Object.DestroyImmediate(mGameObject);
		mGameObject = pNewObject;
	}
	
	public void ResetTransform() {
	}

	public GameObject gameObject {
		get { return mGameObject; }
		set { mGameObject = value; }
	}
	
	public Transform Prefab {
		get { return mPrefab; }
	}
	
	public _JExperiment Experiment {
		get { return mExperiment; } 
	}
	
	public int Id {
		get { return mId; }
	}
	
	public EnumObjectType ObjectType {
		get { return mObjectType; }
	}
	
	public string Text {
		get { return mText; }
		set { mText = value; }
	}
	
	public float FontSize {
		get { return mFontSize; }
		set { mFontSize = value; }
	}
	
	/// <summary>
	/// NextStep resumes from whatever value is set here, so setting 0 makes the next call add step
	/// 0 again.
	/// </summary>
	public int CurExpStep {
		get { return curStep; }
		set { curStep = value; }
	}

	/// <summary>
	/// Lets callers write if (obj) or !obj as a null test, as CItem.PlayVideo does.
	/// </summary>
	public static implicit operator bool(CObject pObject) {
		return pObject != null;
	}

}
