// Stand-in for the Unity engine: the frame loop, MonoBehaviour messages, SendMessage, Invoke and coroutines (host side, not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		class Inv { public MonoBehaviour mb; public string name; public double at; public float rate; }
		static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		static GameObject lastPointed, pressedOn;
		static bool quitSent;

		// One frame: time; scene loads; Starts; pointer messages; FixedUpdate; Update; Invokes; coroutines; LateUpdate;
		// OnGUI pass; WaitForEndOfFrame coroutines; pending Destroys; OnApplicationQuit once quit; input advance.
		static void Frame()
		{
			FrameCount++;
			now = FrameCount / 30.0;
			if (pendingInput.Count > 0) keysDown.Add(pendingInput.Dequeue());
			foreach (AsyncOperation op in loads.ToArray()) op.Tick();
			Starts();
			Pointer();
			// FixedUpdate runs exactly once a frame here; Unity runs it once per fixed timestep,
			// so zero or several times in a frame.
			Each("FixedUpdate");
			Each("Update");
			RunInvokes();
			Resume(false);
			Each("LateUpdate");
			GUIHost.BeginPass();
			// OnGUI runs once a frame here; Unity calls it several times a frame, once for each
			// GUI event such as layout, repaint and input.
			try { Each("OnGUI"); }
			finally { GUIHost.EndPass(); }
			Resume(true);
			Destroys();
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.m_On) Message(mb, "OnApplicationQuit");
			}
			keysUp.Clear();
			keysUp.UnionWith(keysDown);
			keysDown.Clear();
		}

		static void Starts()
		{
			for (bool any = true; any; )
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (!mb.m_On || mb.m_Started) continue;
					mb.m_Started = any = true;
					if (Message(mb, "Start") is IEnumerator e) StartRoutine(mb, e);
				}
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.m_On && mb.m_Started) Message(mb, message);
		}

		/// <summary>
		/// Mouse messages go to whatever object the host points at, with or without a collider,
		/// whereas Unity sends them only to objects hit through a collider; OnMouseOver and
		/// OnMouseDrag, which Unity sends each frame, are never sent here.
		/// </summary>
		static void Pointer()
		{
			GameObject p = PointerObject;
			if (!ReferenceEquals(p, lastPointed))
			{
				if (lastPointed) Send(lastPointed, "OnMouseExit", null, false, SendMessageOptions.DontRequireReceiver);
				lastPointed = p;
				if (p) Send(p, "OnMouseEnter", null, false, SendMessageOptions.DontRequireReceiver);
			}
			if (keysDown.Contains(KeyCode.Mouse0))
			{
				pressedOn = p;
				if (p) Send(p, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
			}
			if (keysUp.Contains(KeyCode.Mouse0))
			{
				if (pressedOn)
				{
					Send(pressedOn, "OnMouseUp", null, false, SendMessageOptions.DontRequireReceiver);
					if (ReferenceEquals(pressedOn, p)) Send(p, "OnMouseUpAsButton", null, false, SendMessageOptions.DontRequireReceiver);
				}
				pressedOn = null;
			}
		}

		// ---- Messages ----

		// Instance methods (public or not, base classes too) of that name with at most one parameter, most derived first.
		static MethodInfo[] Methods(Type t, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(t, name);
			MethodInfo[] ms;
			if (methodCache.TryGetValue(key, out ms)) return ms;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1) l.Add(m);
			return methodCache[key] = l.ToArray();
		}

		static MethodInfo Pick(Type t, string name, bool withArg)
		{
			MethodInfo other = null;
			foreach (MethodInfo m in Methods(t, name))
			{
				if ((m.GetParameters().Length == 1) == withArg) return m;
				if (other == null) other = m;
			}
			return other;
		}

		static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return null;
		}

		static object Message(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
				if (m.GetParameters().Length == 0) return Call(mb, m, null);
			return null;
		}

		// Awake once the object is active; OnEnable/OnDisable as "active and enabled" changes; deactivation stops coroutines.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.m_GO == null || !mb.m_GO.m_InScene) return;
			bool act = mb.m_GO.activeInHierarchy;
			if (act && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Message(mb, "Awake");
				if (mb.m_Destroyed) return;
				act = mb.m_GO.activeInHierarchy;
			}
			bool on = act && mb.m_Enabled;
			if (on != mb.m_On)
			{
				mb.m_On = on;
				Message(mb, on ? "OnEnable" : "OnDisable");
			}
			if (!act) StopRoutines(mb);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (!go.m_InScene || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform t in go.transform.m_Children.ToArray()) RefreshTree(t.m_GO);
		}

		// To every script of an active object; a string argument is converted for a bool/int/float parameter,
		// a missing one gives the parameter's default; an IEnumerator result runs as a coroutine.
		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go && go.activeInHierarchy)
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					MethodInfo m = Pick(mb.GetType(), name, hasValue);
					if (m == null) continue;
					received = true;
					object[] args = null;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1)
					{
						object a;
						if (!Arg(value, hasValue, ps[0].ParameterType, out a))
						{
							Debug.LogError("SendMessage " + name + ": cannot pass " + value + " as " + ps[0].ParameterType.Name);
							continue;
						}
						args = new[] { a };
					}
					if (Call(mb, m, args) is IEnumerator e) StartRoutine(mb, e);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool Arg(object v, bool has, Type t, out object a)
		{
			a = null;
			if (!has || v == null) { a = t.IsValueType ? Activator.CreateInstance(t) : null; return true; }
			if (t.IsInstanceOfType(v)) { a = v; return true; }
			try
			{
				if (v is string s && t == typeof(bool) && (s == "0" || s == "1")) a = s == "1";
				else a = Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception) { return false; }
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			invokes.Add(new Inv { mb = mb, name = name, at = now + delay, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.mb, mb) && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (Inv i in invokes.ToArray())
			{
				if (i.at > now + 1e-6 || !invokes.Contains(i)) continue;
				if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
				MonoBehaviour mb = i.mb;
				if (mb.m_Destroyed || !mb.m_GO.activeInHierarchy) continue;
				MethodInfo m = null;
				foreach (MethodInfo x in Methods(mb.GetType(), i.name)) if (x.GetParameters().Length == 0) { m = x; break; }
				if (m == null)
				{
					invokes.Remove(i);
					Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + i.name + " couldn't be called.");
					continue;
				}
				Call(mb, m, null);
			}
		}

		// ---- Coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (mb.m_GO == null || mb.m_Destroyed || !mb.m_GO.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine };
			routines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopRoutine(Coroutine co)
		{
			if (co == null) return;
			co.done = true;
			routines.Remove(co);
		}

		internal static void StopRoutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in routines.ToArray()) if (ReferenceEquals(co.owner, mb)) StopRoutine(co);
		}

		static void Advance(Coroutine co)
		{
			object y;
			try
			{
				if (!co.routine.MoveNext()) { Finish(co); return; }
				y = co.routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(co);
				return;
			}
			if (co.done) return;
			if (y is IEnumerator nested && !(y is Coroutine)) y = StartRoutine(co.owner, nested);
			co.wait = y;
			co.waitFrame = FrameCount;
			if (y is WaitForSeconds w) co.resumeAt = now + w.m_Seconds;
			if (y is Coroutine c && !c.done) c.waiters.Add(co);
		}

		// A finished coroutine resumes the ones waiting on it at once.
		static void Finish(Coroutine co)
		{
			if (co.done) return;
			co.done = true;
			routines.Remove(co);
			foreach (Coroutine w in co.waiters.ToArray())
				if (!w.done && ReferenceEquals(w.wait, co) && Alive(w)) Advance(w);
			co.waiters.Clear();
		}

		static bool Alive(Coroutine co) => !co.owner.m_Destroyed && co.owner.m_GO.activeInHierarchy;

		// null and other values: the next frame; WaitForSeconds: simulated time; WWW/AsyncOperation: keepWaiting.
		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done || !Alive(co)) continue;
				object w = co.wait;
				bool go;
				if (w is WaitForEndOfFrame) go = endOfFrame;
				else if (endOfFrame || co.waitFrame >= FrameCount) go = false;
				else if (w is WaitForSeconds) go = now + 1e-6 >= co.resumeAt;
				else if (w is Coroutine c) go = c.done;
				else if (w is CustomYieldInstruction cy) go = !cy.keepWaiting;
				else go = true;
				if (go) Advance(co);
			}
		}
	}
}
