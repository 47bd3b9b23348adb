// Stand-in for Unity's IMGUI: the host's side (not Unity API), records each OnGUI pass and feeds it queued clicks and typing.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUIHost
	{
		static List<string> cur = new List<string>(), last = new List<string>();
		static List<string[]> curNames = new List<string[]>(), lastNames = new List<string[]>();
		static readonly Queue<string> clicks = new Queue<string>(), typed = new Queue<string>();
		static int clickAge;
		static bool clickedThisPass;

		public static IReadOnlyList<string> LastPass { get { return last; } }

		public static void Reset()
		{
			cur = new List<string>(); last = new List<string>();
			curNames = new List<string[]>(); lastNames = new List<string[]>();
			clicks.Clear(); typed.Clear(); clickAge = 0;
			GUI.skin = null; GUI.enabled = true; GUI.changed = false; GUI.matrix = GUI.Identity;
		}

		public static void BeginPass()
		{
			cur = new List<string>(); curNames = new List<string[]>();
			clickedThisPass = false;
			GUI.changed = false; GUI.enabled = true; GUI.skin = null; GUI.matrix = GUI.Identity;
		}

		// A queued click waits for a matching control for at most 3 passes.
		public static void EndPass()
		{
			last = cur; lastNames = curNames;
			if (clicks.Count > 0 && !clickedThisPass && ++clickAge >= 3)
			{
				clickAge = 0;
				Debug.LogError("no control " + clicks.Dequeue() + " to click");
			}
		}

		public static void QueueClick(string name) { clicks.Enqueue(name); }
		public static void QueueType(string text) { typed.Enqueue(text); }

		public static bool Drew(string name)
		{
			return lastNames.Exists(n => Array.IndexOf(n, name) >= 0);
		}

		// One click per pass, like one mouse event: true when the head click names this control.
		internal static bool Hit(params string[] names)
		{
			if (clickedThisPass || !GUI.enabled || clicks.Count == 0 || Array.IndexOf(names, clicks.Peek()) < 0)
				return false;
			clicks.Dequeue();
			clickAge = 0; clickedThisPass = true; GUI.changed = true;
			return true;
		}

		internal static string Typed()
		{
			if (typed.Count == 0) return null;
			GUI.changed = true;
			return typed.Dequeue();
		}

		internal static void Record(string line, params string[] names)
		{
			cur.Add(line);
			curNames.Add(Array.FindAll(names, n => !string.IsNullOrEmpty(n)));
		}

		internal static string Q(string s) { return "\"" + (s ?? "").Replace("\n", "\\n") + "\""; }
		internal static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }
		internal static string N(Object o) { return o != null ? o.name : null; }
	}
}
