/*
 * Holds a list of model name strings and can write it to, or read it from, einfo.dat in the
 * application data folder as JSON through fastJSON. Any exception is logged through CTools instead
 * of being thrown.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

using System.IO;

public class CEligibility
{
	public List<string> model_list;

	public CEligibility()
	{
		Init();
	}

	public void Init()
	{
		model_list = new List<string>();
	}

	void Serialize()
	{
		try
		{
			string path = Application.dataPath + "/einfo.dat";

			FileStream fs = new FileStream(path, FileMode.Create);
			StreamWriter sw = new StreamWriter(fs);
			string str = fastJSON.JSON.Instance.ToJSON(model_list);
			sw.Write(str);
			sw.Close();
			fs.Close();
		}
		catch (Exception ex)
		{
			CTools.LogException(ex);
		}
	}

	void Deserialize()
	{
		try
		{
			string path = Application.dataPath + "/einfo.dat";

			FileStream fs = new FileStream(path, FileMode.Open);
			StreamReader sr = new StreamReader(fs);
			string str = sr.ReadToEnd();
			sr.Close();
			fs.Close();
			
			// model_list is replaced only after a complete read and parse, so any earlier failure
			// leaves the previous list in place.
			model_list = fastJSON.JSON.Instance.ToObject<List<string>>(str);
		}
		catch (Exception ex)
		{
			CTools.LogException(ex);
		}
	}
}
