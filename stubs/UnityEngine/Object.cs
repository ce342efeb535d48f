// Stand-in for UnityEngine.Object: identity, "destroyed == null", Destroy/DestroyImmediate, Instantiate (deep copy).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_nextId;
		int m_id = ++s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_id; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other)
		{
			if (other == null) return m_destroyed;
			Object o = other as Object;
			return (object)o != null && this == o;
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, while Unity refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsNull(obj)) obj.DestroyNow(); }
		/// <summary>
		/// Does nothing in this stub, while Unity marks the object so that loading a new scene does
		/// not destroy it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		internal virtual void DestroyNow() { m_destroyed = true; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, null, null, parent); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation, null); }

		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject go in EngineLoop.s_objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.m_id = ++s_nextId; return o; }
	}

	// Instantiate: copies a GameObject tree and the serialized fields of its components, remapping inner references.
	static class Cloner
	{
		public static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject src = comp != null ? comp.gameObject : original as GameObject;
			if (src == null)
			{
				Object o = original.ShallowCopy();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, kv.Key.GetType().Assembly == typeof(Object).Assembly, 0);
			Transform t = root.transform, st = src.transform;
			t.localPosition = pos ?? (parent != null ? st.m_lp : st.position);
			t.localRotation = rot ?? (parent != null ? st.m_lr : st.rotation);
			EngineLoop.ChangeHierarchy(root, () => { root.m_template = false; if (parent != null) t.SetParent(parent, false); });
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			GameObject d = new GameObject(s.name, true);
			d.m_activeSelf = s.m_activeSelf; d.tag = s.tag; d.layer = s.layer; d.isStatic = s.isStatic;
			map[s] = d; map[s.transform] = d.transform;
			Transform st = s.transform, dt = d.transform;
			dt.m_lp = st.m_lp; dt.m_lr = st.m_lr; dt.m_ls = st.m_ls;
			if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); d.m_template = false; }
			foreach (Component c in s.m_components.ToArray())
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour) ((Behaviour)n).m_enabled = ((Behaviour)c).m_enabled;
				d.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in st.m_children.ToArray()) if (!ch.m_destroyed) CopyTree(ch.gameObject, dt, map);
			return d;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (f.IsDefined(typeof(SerializeField), true)) return true;
			// Public fields marked HideInInspector are not copied here, unlike Unity, which still
			// serializes them and only hides them from the Inspector.
			return f.IsPublic && !f.IsDefined(typeof(HideInInspector), true);
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all, int depth)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (all ? (f.IsStatic || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) : !IsSerialized(f)) continue;
				object v;
				if (Copy(f.GetValue(src), f.FieldType, map, all, depth, out v)) f.SetValue(dst, v);
			}
		}

		static bool PlainClass(Type t)
		{
			return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Copy(object v, Type declared, Dictionary<object, object> map, bool all, int depth, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object m;
			if (v is Object) { if (map.TryGetValue(v, out m)) result = m; return true; }
			if (depth > 7) return false;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (!Copy(a.GetValue(i), t.GetElementType(), map, all, depth + 1, out e)) return all;
					n.SetValue(e, i);
				}
				result = n; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object x in l)
				{
					object e;
					if (!Copy(x, t.GetGenericArguments()[0], map, all, depth + 1, out e)) return all;
					n.Add(e);
				}
				result = n; return true;
			}
			if (PlainClass(t))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ci != null) ci.Invoke(n, null);
				CopyFields(v, n, map, all, depth + 1);
				result = n; return true;
			}
			return all;
		}
	}

	// Finds a type by name over all loaded assemblies (the game's Assembly-CSharp is loaded at run time).
	public static class TypeFinder
	{
		static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();
		public static Type Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			name = name.Trim();
			Type r;
			lock (s_cache) if (s_cache.TryGetValue(name, out r) && r != null) return r;
			Type byName = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				string an = a.GetName().Name;
				if (a.IsDynamic || an.StartsWith("System") || an.StartsWith("Microsoft") || an == "netstandard" || an == "mscorlib") continue;
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null) continue;
					if (t.FullName == name) { r = t; break; }
					if (byName == null && t.Name == name && !t.IsNested) byName = t;
				}
				if (r != null) break;
			}
			r = r ?? byName;
			lock (s_cache) s_cache[name] = r;
			return r;
		}
	}
}
