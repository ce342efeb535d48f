// Stand-in for UnityEngine.Component, Behaviour and Transform (hierarchy, local/world position, rotation, scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_engineAwoken;
		internal virtual void EngineAwake() { }
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.transform : null; } }
		public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		[Obsolete("use gameObject.SetActive")]
		public bool active { get { return m_gameObject.activeInHierarchy; } set { m_gameObject.SetActive(value); } }
		public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_gameObject.BroadcastMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.SendMessageUpwards(methodName, value, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_gameObject.SendMessageUpwards(methodName, null, options); }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_enableCalled) { mb.m_enableCalled = false; EngineLoop.Call(mb, "OnDisable"); }
				EngineLoop.StopAll(mb, true);
				if (mb.m_awoken) { mb.m_awoken = false; EngineLoop.Call(mb, "OnDestroy"); }
			}
			m_destroyed = true;
			if (m_gameObject != null) m_gameObject.m_components.Remove(this);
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

	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour) EngineLoop.EnabledChanged((MonoBehaviour)this); }
		}
		public bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public partial class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_lp, m_ls = Vector3.one;
		internal Quaternion m_lr = Quaternion.identity;
		internal Transform() { }

		public Vector3 localPosition { get { return m_lp; } set { m_lp = value; } }
		public Quaternion localRotation { get { return m_lr; } set { m_lr = value; } }
		public Vector3 localScale { get { return m_ls; } set { m_ls = value; } }
		public Vector3 localEulerAngles { get { return m_lr.eulerAngles; } set { m_lr = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_parent == null ? m_ls : Vector3.Scale(m_parent.lossyScale, m_ls); } }
		public Quaternion rotation
		{
			get { return m_parent == null ? m_lr : m_parent.rotation * m_lr; }
			set { m_lr = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 position
		{
			get { return m_parent == null ? m_lp : m_parent.TransformPoint(m_lp); }
			set { m_lp = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		/// <summary>
		/// Never set by this stub, whereas Unity sets it to true whenever the transform changes.
		/// </summary>
		public bool hasChanged { get; set; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		/// <summary>
		/// Scales by the component-wise lossyScale and then rotates. Under a rotated parent with
		/// non-uniform scale, the result differs from Unity, which applies the full local-to-world
		/// matrix.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			for (Transform q = p; q != null; q = q.m_parent) if (q == this) { Debug.LogError("SetParent: cannot parent " + name + " under itself"); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			EngineLoop.ChangeHierarchy(gameObject, () =>
			{
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = p;
				if (p != null) p.m_children.Add(this);
				if (worldPositionStays)
				{
					position = wp; rotation = wr;
					Vector3 ps = p != null ? p.lossyScale : Vector3.one;
					m_ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				}
			});
		}
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
		public int childCount { get { return m_children.Count; } }
		[Obsolete("use childCount")]
		public int GetChildCount() { return m_children.Count; }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string s in name.Split('/'))
			{
				if (s.Length == 0) continue;
				t = t.m_children.Find(c => !c.m_destroyed && c.name == s);
				if (t == null) return null;
			}
			return t;
		}
		[Obsolete("use Find")]
		public Transform FindChild(string name) { return Find(name); }
		public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.parent = null; }
		/// <summary>
		/// A root transform always gives 0 here, whereas Unity gives its order among the scene's
		/// root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }
		public void SetSiblingIndex(int i)
		{
			// Root transforms are left unchanged here, whereas Unity reorders them among the
			// scene's roots.
			if (m_parent == null) return;
			List<Transform> l = m_parent.m_children;
			l.Remove(this); l.Insert(Math.Max(0, Math.Min(i, l.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public IEnumerator GetEnumerator() { for (int i = 0; i < m_children.Count; i++) yield return m_children[i]; }

		public void Translate(Vector3 v, Space space = Space.Self) { position += space == Space.Self ? TransformDirection(v) : v; }
		public void Translate(float x, float y, float z, Space space = Space.Self) { Translate(new Vector3(x, y, z), space); }
		public void Translate(Vector3 v, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(v) : v; }
		public void Rotate(Vector3 euler, Space space = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) m_lr = m_lr * q; else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space space = Space.Self) { Rotate(new Vector3(x, y, z), space); }
		public void Rotate(Vector3 axis, float angle, Space space = Space.Self)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (space == Space.Self) m_lr = m_lr * q; else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d); }
		/// <summary>
		/// worldUp is ignored, so the up hint is always Vector3.up, whereas Unity uses the given
		/// vector.
		/// </summary>
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { LookAt(worldPosition); }
		public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target); }
	}
}
