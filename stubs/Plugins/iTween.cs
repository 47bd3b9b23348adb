// Stand-in for iTween: linear tweens of position, rotation, scale and values over simulated time (easetype ignored).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Value, Move, Rotate, Scale }

	static readonly List<iTween> running = new List<iTween>();
	Hashtable args;
	Kind kind;
	float time, elapsed;
	bool started, stopped, local, isFloat;
	Vector3 from, to;
	float fromF, toF;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	// Stops every running tween.
	public static void Stop()
	{
		foreach (var t in running)
			if (t)
			{
				t.stopped = true;
				Destroy(t);
			}
		running.Clear();
	}

	/// <summary>
	/// Returns a bare object here, unlike iTween, which gives it a full-screen GUITexture for
	/// fading.
	/// </summary>
	public static GameObject CameraFadeAdd() { return new GameObject("iTween Camera Fade"); }

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		running.RemoveAll(r => !r);
		var t = target.AddComponent<iTween>();
		t.args = new Hashtable();
		foreach (DictionaryEntry e in args)
			t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		t.kind = kind;
		// Only "time" sets the duration. "delay", "speed", "looptype" and "easetype" are ignored
		// in this stub, so every tween runs once, at once and linearly. iTween honours these keys
		// and eases out exponentially by default.
		t.time = t.args["time"] != null ? Convert.ToSingle(t.args["time"], CultureInfo.InvariantCulture) : 1f;
		t.local = t.args["islocal"] is bool && (bool)t.args["islocal"];
		running.Add(t);
	}

	void Begin()
	{
		started = true;
		switch (kind)
		{
		case Kind.Value:
			isFloat = !(args["from"] is Vector3);
			if (isFloat)
			{
				fromF = Convert.ToSingle(args["from"], CultureInfo.InvariantCulture);
				toF = Convert.ToSingle(args["to"], CultureInfo.InvariantCulture);
			}
			else
			{
				from = (Vector3)args["from"];
				to = (Vector3)args["to"];
			}
			break;
		case Kind.Move:
			from = local ? transform.localPosition : transform.position;
			to = args["position"] is Transform ? ((Transform)args["position"]).position : (Vector3)args["position"];
			break;
		case Kind.Rotate:
			from = local ? transform.localEulerAngles : transform.eulerAngles;
			to = args["rotation"] is Transform ? ((Transform)args["rotation"]).eulerAngles : (Vector3)args["rotation"];
			// shortest way round, as iTween does
			to = new Vector3(from.x + Wrap(to.x - from.x), from.y + Wrap(to.y - from.y), from.z + Wrap(to.z - from.z));
			break;
		case Kind.Scale:
			from = transform.localScale;
			to = args["scale"] is Transform ? ((Transform)args["scale"]).localScale : (Vector3)args["scale"];
			break;
		}
		Callback("onstart", args["onstartparams"]);
	}

	static float Wrap(float d)
	{
		d %= 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	void Update()
	{
		if (stopped)
			return;
		if (!started)
			Begin();
		elapsed += Time.deltaTime;
		float p = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
		var v = new Vector3(from.x + (to.x - from.x) * p, from.y + (to.y - from.y) * p, from.z + (to.z - from.z) * p);
		object value = args["onupdateparams"];
		switch (kind)
		{
		case Kind.Value: value = isFloat ? (object)(fromF + (toF - fromF) * p) : v; break;
		case Kind.Move: if (local) transform.localPosition = v; else transform.position = v; break;
		case Kind.Rotate: if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
		case Kind.Scale: transform.localScale = v; break;
		}
		Callback("onupdate", value);
		if (p < 1f)
			return;
		stopped = true;
		running.Remove(this);
		Callback("oncomplete", args["oncompleteparams"]);
		Destroy(this);
	}

	// Callbacks go to their target (default the tweened object) without requiring a receiver.
	void Callback(string key, object value)
	{
		var name = args[key] as string;
		if (string.IsNullOrEmpty(name))
			return;
		var target = args[key + "target"] as GameObject;
		(target ? target : gameObject).SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
	}
}
