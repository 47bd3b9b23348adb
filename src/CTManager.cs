/*
 * Keeps a trial-usage record in a file under dir. The first run creates the record with today's
 * date. Later runs read it back through Kootneethi.Iftah, update the count of days used, and write
 * it again through Kootneethi.Gaffal. Init must run before IsTrialExpired, because licdata stays
 * null until _init has assigned it.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.IO;

/// <summary>
/// Dates are stored as long date strings and parsed back with DateTime.Parse, so both follow the
/// current culture's format.
/// </summary>
public class LicData {
	public string instdate,
		lrdate;
	
	public int ldays;
}

public class CTManager : MonoBehaviour {
	public static CTManager Instance;
	public string dir,
		filename;
	
	public int trialdays;
	
	[HideInInspector]
	public byte[] encdate;

	LicData licdata;
	
	CTManager () { Instance = this;}
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init ()
	{
		if (!Directory.Exists (dir)) {
			try {
				Directory.CreateDirectory (dir);
			} catch (Exception e) {
				Debug.LogException (e);
				return;
			}
		}
		StartCoroutine (_init ());
	}
	
	IEnumerator _init ()
	{
		if (!File.Exists (dir + "/" + filename)) {
			licdata = new LicData ();
			licdata.instdate = DateTime.Now.ToLongDateString ();
			licdata.lrdate = licdata.instdate;
			licdata.ldays = 0;
		} else {
			byte[] raw = File.ReadAllBytes (dir + "/" + filename);
			string json = string.Empty;
			byte[] maftooh = null;
			
			yield return StartCoroutine (Kootneethi.Iftah (raw, (byte[] Value) => {
				maftooh = Value;
			}));
			
			json = CTools.ByteArrayToString (maftooh);

			licdata = JsonMapper.ToObject <LicData> (json);
			
			// An expired record is left unchanged on disk.
			if (licdata.ldays > trialdays) {
				// Trial expired!
				yield break;
			}
			
			DateTime lrdate = DateTime.Parse (licdata.lrdate);
			
			DateTime dt = DateTime.Today;
			
			TimeSpan dif = dt.Subtract (lrdate);
			
			int diffdays = dif.Days;
			
			// If whole days have passed, the last-run date moves forward. A negative gap means the
			// clock reads earlier than the last run, and the trial is marked used up by setting
			// ldays past trialdays.
			if (diffdays > 0) {
				licdata.lrdate = DateTime.Now.ToLongDateString ();
			} else if (diffdays < 0) {
				licdata.ldays = trialdays + 2;
				yield return StartCoroutine (SaveLicData ());
				yield break;
			}

			// ldays holds days since install. If fewer days have now passed than already recorded,
			// the record is also forced past the limit; for example, an install 10 days ago with
			// ldays 12 gives 10 < 12.
			DateTime idate = DateTime.Parse (licdata.instdate);
			diffdays = DateTime.Now.Subtract (idate).Days;
			if (diffdays < licdata.ldays) {
				licdata.ldays = trialdays + 2;
				yield return StartCoroutine (SaveLicData ());
				yield break;
			}
			licdata.ldays = diffdays;
		}
		
		yield return StartCoroutine (SaveLicData ());
	}
	
	IEnumerator SaveLicData ()
	{
		string json = JsonMapper.ToJson (licdata);
		
		byte[] bytes = CTools.StringToByteArray (json);
		byte[] mugaffal = null;
		
		yield return StartCoroutine (Kootneethi.Gaffal (bytes, (byte[] Value) => {
			mugaffal = Value;
		}));
		
		File.WriteAllBytes (dir + "/" + filename, mugaffal);
	}

	public IEnumerator IsTrialExpired(System.Action <bool> result)
	{
		// ldays equal to trialdays still counts as within the trial; only a greater value means
		// expired.
		bool val = licdata.ldays > trialdays;
		result.Invoke(val);
		yield return null;
	
	}
}
