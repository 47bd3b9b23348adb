// Stand-in for the Unity engine: Object, Component, Behaviour, MonoBehaviour, the yield instructions and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name { get => m_Name; set => m_Name = value ?? ""; }

		// As in Unity: a destroyed object compares equal to null and tests false.
		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o == null ? IsNull(this) : o is Object x && this == x;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal Object RawClone() => (Object)MemberwiseClone();
		// Called on each copy made by Instantiate; map holds original -> copy for the copied tree.
		internal virtual void OnCloned(Dictionary<Object, Object> map) { }

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
		public static Object Instantiate(Object original) => Engine.Clone(original);

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (!IsNull(go)) go.transform.root.gameObject.m_Keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_GO;

		public GameObject gameObject => m_GO;
		public Transform transform => m_GO.transform;
		public override string name { get => m_GO != null ? m_GO.name : base.name; set { if (m_GO != null) m_GO.name = value; else base.name = value; } }
		public string tag { get => m_GO.tag; set => m_GO.tag = value; }

		public T GetComponent<T>() where T : Component => m_GO.GetComponent<T>();
		public Component GetComponent(Type type) => m_GO.GetComponent(type);
		public T GetComponentInChildren<T>() where T : Component => m_GO.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => m_GO.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName) => m_GO.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GO.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GO.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => m_GO.SendMessage(methodName, options);

		// [U4] shortcuts
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public GUIText guiText => GetComponent<GUIText>();

		// Host side: one line of state for Engine.Describe, or null.
		public virtual string Describe() => null;
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Engine.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_On;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0f);
		// A repeat rate of 0 (or less) runs once, as in Unity.
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public static void print(object message) => Debug.Log(message);

		internal override void OnCloned(Dictionary<Object, Object> map)
		{
			m_Awoken = m_Started = m_On = false;
			if (map != null) Engine.Remap(this, map);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) => m_Seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int waitFrame;
		internal double resumeAt;
		internal bool done;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	// A yield that waits while keepWaiting is true (WWW, AsyncOperation).
	public abstract class CustomYieldInstruction
	{
		/// <summary>
		/// Unity's CustomYieldInstruction also implements IEnumerator, with MoveNext returning
		/// keepWaiting; this one has only keepWaiting, so it cannot be used as an IEnumerator.
		/// </summary>
		public abstract bool keepWaiting { get; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) => m_Type2 = requiredComponent3;
	}
}
