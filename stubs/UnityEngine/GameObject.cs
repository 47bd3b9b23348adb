// Stand-in for the Unity engine: GameObject and Transform (the object tree).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_InScene, m_Keep;
		string m_Tag = "Untagged";
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GO = this;
			m_Components.Add(m_Transform);
			Engine.Created(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => m_Transform;
		public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				Transform p = m_Transform.m_Parent;
				return m_ActiveSelf && ((object)p == null || p.m_GO.activeInHierarchy);
			}
		}
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.RefreshTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GO = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb) Engine.AddedBehaviour(mb);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		// As in Unity 4: only components on active objects are found.
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> l) where T : Component
		{
			if (!inactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && c is T t) l.Add(t);
			foreach (Transform ch in go.m_Transform.m_Children) Collect(ch.m_GO, inactive, l);
		}

		public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, true, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options);

		// Only active scene objects, by name or by "A/B" or "/Root/Child" path.
		public static GameObject Find(string name) => Engine.FindPath(name, true);
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws for a tag missing
		/// from its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => !g.m_Destroyed && g.m_Tag == tag && g.activeInHierarchy);

		// [U4] shortcuts
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public GUIText guiText => GetComponent<GUIText>();
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_Pos;
		internal Quaternion m_Rot = Quaternion.identity;
		internal Vector3 m_Scale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get => m_Pos; set => m_Pos = value; }
		public Quaternion localRotation { get => m_Rot; set => m_Rot = value; }
		public Vector3 localScale { get => m_Scale; set => m_Scale = value; }
		public Vector3 localEulerAngles { get => m_Rot.eulerAngles; set => m_Rot = Quaternion.Euler(value); }

		bool Root => (object)m_Parent == null;
		public Vector3 position
		{
			get { return Root ? m_Pos : m_Parent.TransformPoint(m_Pos); }
			set { m_Pos = Root ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return Root ? m_Rot : m_Parent.rotation * m_Rot; }
			set { m_Rot = Root ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => Root ? m_Scale : Vector3.Scale(m_Parent.lossyScale, m_Scale);
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x != 0 ? l.x / s.x : 0, s.y != 0 ? l.y / s.y : 0, s.z != 0 ? l.z / s.z : 0);
		}

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public Transform root => Root ? this : m_Parent.root;
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			for (Transform a = p; (object)a != null; a = a.m_Parent)
				if (ReferenceEquals(a, this)) { Debug.LogError("Cannot parent " + name + " under its own child"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (!Root) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (!Root) m_Parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = Root ? Vector3.one : m_Parent.lossyScale;
				m_Scale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
			}
			Engine.RefreshTree(m_GO);
		}

		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		// A direct child by name, or a relative "A/B" path; inactive children count.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				t = t.m_Children.Find(c => !c.m_Destroyed && c.m_GO.name == part);
				if ((object)t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
	}
}
