// Test helpers: each test starts a fresh world (own data folder, default settings, the project's statics as at start-up).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
	static readonly string[] settings = { "ELAB_ONLINE", "ELAB_WEBCAMS", "ELAB_PLATFORM", "ELAB_SCREEN", "ELAB_ACCOUNTS" };
	static Dictionary<FieldInfo, object> statics;
	static readonly TextWriter console = Console.Out;
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "elab-test-" + Guid.NewGuid().ToString("N"));

	protected World()
	{
		Console.SetOut(TextWriter.Null);
		Environment.SetEnvironmentVariable("ELAB_DATA_DIR", DataDir);
		foreach (string name in settings) Environment.SetEnvironmentVariable(name, null);
		RestoreStatics();
		Engine.Reset();
		Scenes.RegisterAll();
	}

	// A setting for this test; call before the scene starts.
	protected void Setting(string name, string value)
	{
		Environment.SetEnvironmentVariable(name, value);
		Engine.Reset();
	}

	// A new launch of the app on the same device: statics and world as at start-up, the data folder kept.
	protected void Relaunch()
	{
		RestoreStatics();
		Engine.Reset();
	}

	protected void Start(string scene)
	{
		Engine.LoadScene(scene);
		Engine.Frames(1);
	}

	// Runs host commands (example/Program.cs) and gives what they printed.
	protected string Run(params string[] commands)
	{
		StringWriter w = new StringWriter();
		Program.Run(new StringReader(string.Join("\n", commands)), w);
		return w.ToString();
	}

	protected string Log { get { return string.Join("\n", Engine.Log); } }

	protected static GameObject Find(string path) { return Engine.Find(path); }

	// Statics go back to their start-up values; collections keep their object and get back their start-up contents.
	static void RestoreStatics()
	{
		if (statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach (Assembly a in new[] { typeof(GUIController).Assembly, typeof(NativePopups).Assembly })
			{
				foreach (Type t in a.GetTypes())
				{
					if (t.ContainsGenericParameters) continue;
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						object value = f.GetValue(null);
						if (value is IList && !(value is Array)) statics[f] = new ArrayList((IList)value);
						else if (value is IDictionary) statics[f] = new Hashtable((IDictionary)value);
						else if (!f.IsLiteral && !f.IsInitOnly) statics[f] = value;
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> s in statics)
		{
			object current = s.Key.GetValue(null);
			if (s.Value is ArrayList && current is IList)
			{
				((IList)current).Clear();
				foreach (object item in (ArrayList)s.Value) ((IList)current).Add(item);
			}
			else if (s.Value is Hashtable && current is IDictionary)
			{
				((IDictionary)current).Clear();
				foreach (DictionaryEntry e in (Hashtable)s.Value) ((IDictionary)current).Add(e.Key, e.Value);
			}
			else if (!s.Key.IsInitOnly) s.Key.SetValue(null, s.Value);
		}
	}

	public void Dispose()
	{
		Console.SetOut(console);
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
