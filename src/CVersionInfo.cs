/*
 * Keeps per-model version records in a dictionary keyed by model id. Save stores the dictionary as
 * JSON, passed through Kootneethi.Gaffal, in versioninfo.dat under CTools.GetBasePath. Load reads
 * it back through Kootneethi.Iftah and replaces the whole dictionary. All coroutines run on
 * GUIController.Instance, so that object must exist before Load, Save or a saving UpdateVersions
 * is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class CVersions {
	public string version_3d;
	public string version_hd;
	public string version_ar;
	/// <summary>
	/// The three-version constructor does not set is_free or is_offline, so they start false.
	/// </summary>
	public bool is_free;
	public bool is_offline;

	public CVersions ()
	{
		
	}

	public CVersions (string ver3d, string verhd, string verar)
	{
		this.version_3d=ver3d;
		this.version_hd=verhd;
		this.version_ar=verar;
	}
}

public class CVersionInfo {
	public Dictionary <string, CVersions> verdict;
	
	public CVersionInfo ()
	{
		Init();
	}

	public void Init ()
	{
		verdict = new Dictionary<string, CVersions>();
	}
	
	/// <summary>
	/// Adds or replaces the record for key. With SaveNow, the write starts as a coroutine and this
	/// call returns before the file is written.
	/// </summary>
	public void UpdateVersions (string key, CVersions versions, bool SaveNow)
	{
		try {
			if (verdict.ContainsKey (key)) {
				verdict [key] = versions;
			} else {
				verdict.Add (key, versions);
			}
			if (SaveNow)
				GUIController.Instance.StartCoroutine (this.Save ());
		} catch (Exception e) {
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// A null result means no record exists; IsFreeModel and IsOffline turn that into false.
	/// </summary>
	public CVersions GetVersions (string key)
	{	
		CVersions cVer = null; 
		if (verdict.ContainsKey (key)) {
			cVer = verdict [key];
		}
		return cVer;
	}

	public bool IsFreeModel (string modelid)
	{
		bool isFree = false;
		CVersions ver = GetVersions (modelid);
		if (ver != null) {
			isFree = ver.is_free;
		}
		return isFree;
	}
	
	public bool IsOffline (string model_id)
	{
		bool result = false;
		CVersions ver = GetVersions (model_id);
		if (ver != null) {
			result = ver.is_offline;
		}
		Debug.Log ("------IsOffline (" + model_id + "): RESULT: " + result);
		return result;
		
	}

	public void SetOffline (string model_id, bool flag)
	{
		CVersions ver = GetVersions (model_id);
		if (ver != null) {
			// Changes only the in-memory record; a later Save is needed to keep it.
			ver.is_offline=flag;
		}
	}

	public IEnumerator Load ()
	{
		yield return GUIController.Instance.StartCoroutine (this.Deserialize ());
	}

	public IEnumerator Save ()
	{
		yield return GUIController.Instance.StartCoroutine (this.Serialize ());
	}

	IEnumerator Serialize ()
	{
		string filepath = CTools.GetBasePath () + "/versioninfo.dat";
		string json = fastJSON.JSON.Instance.ToJSON (this.verdict);
		byte[] bytes = CTools.StringToByteArray (json);
		byte[] mugaffal = null;
		
		yield return GUIController.Instance.StartCoroutine (
			Kootneethi.Gaffal (bytes, (byte[] Value) => {
				mugaffal = Value;
			}
		));
		
		File.WriteAllBytes (filepath, mugaffal);
		yield return null;
	}

	IEnumerator Deserialize ()
	{
		string filepath = CTools.GetBasePath () + "/versioninfo.dat";
		// A missing file makes ReadAllBytes throw, which ends the coroutine.
		byte[] rawbytes = File.ReadAllBytes (filepath);
		byte[] maftooh = null;
		
		yield return GUIController.Instance.StartCoroutine (
			Kootneethi.Iftah (rawbytes, (byte[] Value) => {
				maftooh = Value;
			}
		));
		
		string maftoohstr = CTools.ByteArrayToString (maftooh);
		// Replaces verdict with the file's contents, dropping any entries added since the last
		// save.
		this.verdict = fastJSON.JSON.Instance.ToObject <Dictionary <string, CVersions>> (maftoohstr);
		foreach (KeyValuePair <string, CVersions> item in this.verdict) {
			Debug.Log (string.Format ("{0} - {1}", item.Key, item.Value.is_offline));
		}
		yield return null;
	}
}
