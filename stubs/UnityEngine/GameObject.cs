// Stand-in for UnityEngine.GameObject: components, activation, Find, SendMessage/BroadcastMessage by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_template, m_dying;
		readonly Transform m_transform;

		public GameObject() : this("New Game Object", false) { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) { foreach (Type t in components) AddComponent(t); }
		internal GameObject(string name, bool template)
		{
			this.name = name;
			m_template = template;
			m_transform = new Transform();
			Attach(m_transform);
			EngineLoop.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string can be set as a tag in this stub, unlike Unity, which rejects a tag that is
		/// not defined in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || m_dying || !m_activeSelf) return false;
				Transform p = m_transform.m_parent;
				return p != null ? p.gameObject.activeInHierarchy : !m_template;
			}
		}
		[Obsolete("use activeSelf/activeInHierarchy/SetActive")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			EngineLoop.ChangeHierarchy(this, () => m_activeSelf = value);
		}
		[Obsolete("use SetActive")]
		public void SetActiveRecursively(bool state)
		{
			EngineLoop.ChangeHierarchy(this, () => { foreach (GameObject g in Walk(true)) g.m_activeSelf = state; });
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour) EngineLoop.s_behaviours.Add((MonoBehaviour)c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = TypeFinder.Find(className);
			if (t == null) { Debug.LogError("AddComponent: no type named " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return m_transform;
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req.IsAbstract && req == typeof(Collider) ? typeof(BoxCollider) : req);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) EngineLoop.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return m_components.FindAll(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		// Depth-first over this object and its children; without includeInactive, skips objects whose activeSelf chain is off.
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive)
				for (Transform p = m_transform; p != null; p = p.m_parent) if (!p.gameObject.m_activeSelf) yield break;
			Stack<Transform> st = new Stack<Transform>();
			st.Push(m_transform);
			while (st.Count > 0)
			{
				Transform t = st.Pop();
				if (t.m_destroyed || (!includeInactive && !t.gameObject.m_activeSelf)) continue;
				yield return t.gameObject;
				for (int i = t.m_children.Count - 1; i >= 0; i--) st.Push(t.m_children[i]);
			}
		}
		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			foreach (GameObject g in Walk(includeInactive)) { Component c = g.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			foreach (GameObject g in Walk(includeInactive)) r.AddRange(g.GetComponents(type));
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			// Parents are searched whether or not they are active, unlike Unity's
			// GetComponentInParent, which returns components only from active objects.
			for (Transform p = m_transform; p != null; p = p.m_parent) { Component c = p.gameObject.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<Component> r = new List<Component>();
			for (Transform p = m_transform; p != null; p = p.m_parent)
				if (includeInactive || p.gameObject.activeInHierarchy) r.AddRange(p.gameObject.GetComponents(typeof(T)));
			return Cast<T>(r.ToArray());
		}
		internal static T[] Cast<T>(Component[] a) { T[] r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] seg = name.Trim('/').Split('/');
			foreach (GameObject g in EngineLoop.s_objects.ToArray())
			{
				if (!g.activeInHierarchy || g.name != seg[seg.Length - 1]) continue;
				Transform p = g.m_transform;
				int i = seg.Length - 2;
				for (; i >= 0; i--) { p = p.m_parent; if (p == null || p.name != seg[i]) break; }
				if (i < 0 && (!rooted || p.m_parent == null)) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { GameObject[] a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// Every tag is accepted here, including an undefined one: it gives an empty array, and
		/// FindWithTag and FindGameObjectWithTag give null. Unity throws a UnityException for a tag
		/// that is not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineLoop.s_objects.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messenger.Send(this, methodName, value, options, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messenger.Send(this, methodName, parameter, options, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { Messenger.Send(this, methodName, value, options, -1); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			EngineLoop.ChangeHierarchy(this, () => m_dying = true);
			List<GameObject> all = new List<GameObject>(Walk(true));
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken && !c.m_destroyed) { ((MonoBehaviour)c).m_awoken = false; EngineLoop.Call(c, "OnDestroy"); }
			Transform p = m_transform.m_parent;
			if (p != null) { p.m_children.Remove(m_transform); m_transform.m_parent = null; }
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components) { c.m_destroyed = true; if (c is MonoBehaviour) EngineLoop.StopAll((MonoBehaviour)c, true); }
			}
		}

		// legacy component shortcuts
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	// SendMessage family: calls the named method (public or not, 0 or 1 argument) on every MonoBehaviour of the object(s).
	static class Messenger
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] r;
			if (s_cache.TryGetValue((type, name), out r)) return r;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length)) l.Add(m);
			return s_cache[(type, name)] = l.ToArray();
		}

		internal static bool Invoke(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			if (hasArg && arg != null) pick = Array.Find(ms, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
			if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0);
			if (pick == null && arg == null) pick = ms[0];
			if (pick == null) { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": argument mismatch"); return true; }
			object[] args = pick.GetParameters().Length == 0 ? null : new[] { arg ?? (pick.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(pick.GetParameters()[0].ParameterType) : null) };
			try
			{
				object r = pick.Invoke(mb, args);
				if (r is IEnumerator && !mb.m_destroyed) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException ?? e); }
			return true;
		}

		internal static void Send(GameObject go, string name, object arg, SendMessageOptions options, int dir)
		{
			if (!go.activeInHierarchy) return;
			List<GameObject> targets = new List<GameObject>();
			if (dir == 0) targets.Add(go);
			else if (dir > 0) targets.AddRange(go.Walk(false));
			else for (Transform p = go.transform; p != null; p = p.m_parent) targets.Add(p.gameObject);
			bool found = false;
			foreach (GameObject g in targets)
				foreach (Component c in g.m_components.ToArray())
					if (c is MonoBehaviour && !c.m_destroyed && g.activeInHierarchy && Invoke((MonoBehaviour)c, name, arg, true)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
