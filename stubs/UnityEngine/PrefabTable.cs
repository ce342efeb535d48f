// Stand-in for Unity prefab assets: builds template GameObjects from the prefab table (Resources/prefabs.txt).
// Entry lines: "prefab Path : RootType, ..." and "atlas Path : sprite sprite ...". Indented lines under a prefab:
//   field = value        number, true/false, "string", Enum.Member, null, [N] (N elements; reference elements become
//                        children fieldN), [a, b, c], (x, y, z[, w]) for vectors/colors; a "string" given to a
//                        GameObject/Component field names a child path (or a Resources path for assets and prefabs)
//   field.member = value dotted path into the object held by a root field (list elements by index: field.0.member)
//   child/path.Type.member = value   a member of component Type on that child (an extension)
//   child/path -> Handler            UIButtonMessage {target = root, functionName = Handler} on the child
//   child/path : Type, ...           child object carrying these components
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	static class PrefabTable
	{
		internal sealed class Entry
		{
			public string Path;
			public bool Atlas;
			public string[] Names;
			public readonly List<KeyValuePair<int, string>> Lines = new List<KeyValuePair<int, string>>();
		}

		static void Warn(int line, string msg) { Debug.LogWarning("prefabs.txt:" + line + ": " + msg); }

		/// <summary>
		/// Unknown keywords and stray indented lines are warned about and skipped; a path listed
		/// twice keeps its last entry, and an atlas line ends the current prefab, so lines indented
		/// under it draw warnings.
		/// </summary>
		internal static Dictionary<string, Entry> Parse(string file)
		{
			Dictionary<string, Entry> d = new Dictionary<string, Entry>();
			if (!File.Exists(file)) return d;
			Entry cur = null;
			int n = 0;
			foreach (string raw in File.ReadAllLines(file))
			{
				n++;
				string line = StripComment(raw).TrimEnd();
				if (line.Trim().Length == 0) continue;
				if (char.IsWhiteSpace(line[0]))
				{
					if (cur != null) cur.Lines.Add(new KeyValuePair<int, string>(n, line.Trim()));
					else Warn(n, "indented line outside a prefab entry");
					continue;
				}
				cur = null;
				int sp = line.IndexOf(' ');
				string kw = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1);
				int colon = rest.IndexOf(':');
				string path = (colon < 0 ? rest : rest.Substring(0, colon)).Trim().Trim('/');
				string tail = colon < 0 ? "" : rest.Substring(colon + 1);
				if (kw == "prefab") d[path] = cur = new Entry { Path = path, Names = Tokens(tail, ',').ToArray() };
				else if (kw == "atlas") d[path] = new Entry { Path = path, Atlas = true, Names = Tokens(tail, ' ').ConvertAll(Unquote).ToArray() };
				else Warn(n, "unknown line kind '" + kw + "'");
			}
			return d;
		}

		static string StripComment(string s)
		{
			bool q = false;
			for (int i = 0; i < s.Length; i++)
			{
				// A quote toggles string mode unless a backslash precedes it; '#' starts a comment
				// only outside quotes and at line start or after whitespace, so "a = 1#2" keeps
				// its '#'.
				if (s[i] == '"' && (i == 0 || s[i - 1] != '\\')) q = !q;
				else if (s[i] == '#' && !q && (i == 0 || char.IsWhiteSpace(s[i - 1]))) return s.Substring(0, i);
			}
			return s;
		}

		// Splits on sep (',' also splits for ' '), keeping quoted strings and brackets whole.
		static List<string> Tokens(string s, char sep)
		{
			List<string> r = new List<string>();
			StringBuilder b = new StringBuilder();
			bool q = false;
			int depth = 0;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '"' && (i == 0 || s[i - 1] != '\\')) q = !q;
				if (!q && (c == '(' || c == '[')) depth++;
				if (!q && (c == ')' || c == ']')) depth--;
				if (!q && depth == 0 && (c == sep || c == ',' || (sep == ' ' && c == '\t')))
				{
					if (b.ToString().Trim().Length > 0) r.Add(b.ToString().Trim());
					b.Clear();
					continue;
				}
				b.Append(c);
			}
			if (b.ToString().Trim().Length > 0) r.Add(b.ToString().Trim());
			return r;
		}

		static string Unquote(string s)
		{
			if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
			StringBuilder b = new StringBuilder();
			for (int i = 1; i < s.Length - 1; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length - 1)
				{
					c = s[++i];
					c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
				}
				b.Append(c);
			}
			return b.ToString();
		}

		sealed class Ctx { public GameObject root; public List<Component> comps = new List<Component>(); public int line; }

		internal static GameObject Build(Entry e)
		{
			GameObject root = new GameObject(e.Path.Substring(e.Path.LastIndexOf('/') + 1), true);
			if (e.Atlas)
			{
				Type at = TypeFinder.Find("UIAtlas");
				if (at != null) SetSprites(root.AddComponent(at), e.Names);
				return root;
			}
			Ctx ctx = new Ctx { root = root };
			foreach (string n in e.Names)
			{
				Type t = TypeFinder.Find(n);
				if (t == null || !typeof(Component).IsAssignableFrom(t)) { Warn(0, e.Path + ": no component type " + n); continue; }
				ctx.comps.Add(root.GetComponent(t) ?? root.AddComponent(t));
			}
			HashSet<string> set = new HashSet<string>();
			List<KeyValuePair<int, string>> assigns = new List<KeyValuePair<int, string>>();
			foreach (KeyValuePair<int, string> l in e.Lines)
			{
				string s = l.Value;
				ctx.line = l.Key;
				int arrow = s.IndexOf("->"), eq = s.IndexOf('='), colon = s.IndexOf(':');
				if (eq > 0 && (arrow < 0 || eq < arrow))
				{
					assigns.Add(l);
					if (s.Substring(0, eq).IndexOf('.') < 0) set.Add(s.Substring(0, eq).Trim());
				}
				else if (arrow > 0)
					Wire(ctx, s.Substring(0, arrow).Trim(), s.Substring(arrow + 2).Trim());
				else
				{
					GameObject g = Child(root, colon < 0 ? s : s.Substring(0, colon).Trim());
					if (colon >= 0)
						foreach (string n in Tokens(s.Substring(colon + 1), ','))
						{
							Type t = TypeFinder.Find(n);
							if (t == null || !typeof(Component).IsAssignableFrom(t)) Warn(l.Key, "no component type " + n);
							else if (g.GetComponent(t) == null) g.AddComponent(t);
						}
				}
			}
			// Undotted assignments run first so AutoCreate, which skips names in set, fills only
			// fields the table left alone; dotted assignments run last so they reach into objects
			// both earlier steps made.
			foreach (KeyValuePair<int, string> l in assigns) if (l.Value.Substring(0, l.Value.IndexOf('=')).IndexOf('.') < 0) Assign(ctx, l);
			foreach (Component c in ctx.comps) AutoCreate(ctx, c, set);
			foreach (KeyValuePair<int, string> l in assigns) if (l.Value.Substring(0, l.Value.IndexOf('=')).IndexOf('.') >= 0) Assign(ctx, l);
			return root;
		}

		// Finds or creates the child at path (intermediate objects too); "." is the root.
		static GameObject Child(GameObject root, string path)
		{
			Transform t = root.transform;
			foreach (string seg in path.Split('/'))
			{
				string s = seg.Trim();
				if (s.Length == 0 || s == ".") continue;
				Transform c = t.m_children.Find(x => x.name == s);
				if (c == null)
				{
					GameObject g = new GameObject(s, true);
					c = g.transform;
					c.m_parent = t; t.m_children.Add(c); g.m_template = false;
				}
				t = c;
			}
			return t.gameObject;
		}

		static void Wire(Ctx ctx, string child, string handler)
		{
			GameObject g = Child(ctx.root, child);
			Type t = TypeFinder.Find("UIButtonMessage");
			if (t == null) { Warn(ctx.line, "no UIButtonMessage type"); return; }
			Component c = g.AddComponent(t);
			SetMember(c, "target", ctx.root);
			SetMember(c, "functionName", handler);
			if (g.GetComponent<Collider>() == null) g.AddComponent<BoxCollider>();
		}

		static void SetSprites(Component atlas, string[] names)
		{
			MethodInfo m = atlas.GetType().GetMethod("SetSpriteNames", new[] { typeof(string[]) });
			if (m != null) { m.Invoke(atlas, new object[] { names }); return; }
			Member f = Member.Find(atlas.GetType(), "spriteList");
			if (f == null || !f.Type.IsGenericType) return;
			IList list = (IList)(f.Get(atlas) ?? Activator.CreateInstance(f.Type));
			Type et = f.Type.GetGenericArguments()[0];
			foreach (string n in names) { object s = Activator.CreateInstance(et, true); SetMember(s, "name", n); list.Add(s); }
			f.Set(atlas, list);
		}

		static void SetMember(object target, string name, object value)
		{
			Member m = Member.Find(target.GetType(), name);
			if (m != null) m.Set(target, value);
		}

		static void AutoCreate(Ctx ctx, Component comp, HashSet<string> set)
		{
			foreach (FieldInfo f in Cloner.Fields(comp.GetType()))
			{
				if (!Cloner.IsSerialized(f) || set.Contains(f.Name)) continue;
				object v = f.GetValue(comp);
				// Only null fields, or Object fields that Object.IsNull reports, are filled; any
				// other value is kept.
				if (v != null && !(v is Object && Object.IsNull((Object)v))) continue;
				Type ft = f.FieldType;
				if (ft == typeof(GameObject)) f.SetValue(comp, Child(ctx.root, f.Name));
				else if (typeof(Component).IsAssignableFrom(ft))
				{
					Transform ch = ctx.root.transform.m_children.Find(x => x.name == f.Name);
					Component c = ch != null ? ch.GetComponent(ft) : null;
					if (c == null && !ft.IsAbstract) c = Child(ctx.root, f.Name).AddComponent(ft);
					if (c != null) f.SetValue(comp, c);
				}
				else if (ft.IsArray) f.SetValue(comp, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(comp, Activator.CreateInstance(ft));
				else if (ft == typeof(string)) f.SetValue(comp, "");
				else if (ft.IsClass && ft != typeof(object) && !ft.IsGenericType && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(comp, Activator.CreateInstance(ft));
			}
		}

		static void Assign(Ctx ctx, KeyValuePair<int, string> l)
		{
			ctx.line = l.Key;
			int eq = l.Value.IndexOf('=');
			string[] segs = l.Value.Substring(0, eq).Trim().Split('.');
			string rhs = l.Value.Substring(eq + 1).Trim();
			object target = null;
			foreach (Component c in ctx.comps) if (Member.Find(c.GetType(), segs[0]) != null) { target = c; break; }
			if (target == null && Member.Find(typeof(GameObject), segs[0]) != null) target = ctx.root;
			int i = 0;
			if (target == null)
			{
				// extension: childPath.ComponentType.member = value (or childPath.member for a GameObject member)
				Transform ch = ctx.root.transform.Find(segs[0]);
				if (ch == null || segs.Length < 2) { Warn(l.Key, "no member or child " + segs[0]); return; }
				target = ch.gameObject; i = 1;
				Type ct = TypeFinder.Find(segs[1]);
				if (ct != null && typeof(Component).IsAssignableFrom(ct) && segs.Length > 2)
				{
					target = ch.GetComponent(ct) ?? (ct.IsAbstract ? null : ch.gameObject.AddComponent(ct));
					i = 2;
					if (target == null) { Warn(l.Key, "no component " + segs[1]); return; }
				}
			}
			try { SetPath(ctx, target, segs, i, rhs); }
			catch (Exception ex) { Warn(l.Key, ex.GetType().Name + ": " + ex.Message); }
		}

		static void SetPath(Ctx ctx, object target, string[] segs, int i, string rhs)
		{
			int idx;
			if (target is IList && int.TryParse(segs[i], out idx))
			{
				IList list = (IList)target;
				Type et = target.GetType().IsArray ? target.GetType().GetElementType() : target.GetType().GetGenericArguments()[0];
				if (i == segs.Length - 1) { list[idx] = Convert(ctx, rhs, et, segs[i - 1] + idx); return; }
				object e = list[idx];
				SetPath(ctx, e, segs, i + 1, rhs);
				// A value-type element is changed on a boxed copy, so it must be written back into
				// the list or the change is lost.
				if (et.IsValueType) list[idx] = e;
				return;
			}
			Member m = Member.Find(target.GetType(), segs[i]);
			if (m == null) { Warn(ctx.line, "no member " + segs[i] + " on " + target.GetType().Name); return; }
			if (i == segs.Length - 1) { m.Set(target, Convert(ctx, rhs, m.Type, segs[i])); return; }
			object v = m.Get(target);
			if (v == null) { Warn(ctx.line, segs[i] + " is null"); return; }
			SetPath(ctx, v, segs, i + 1, rhs);
			if (m.Type.IsValueType) m.Set(target, v);
		}

		static bool IsNumeric(Type t)
		{
			switch (Type.GetTypeCode(t))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32: case TypeCode.UInt32:
				case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: return !t.IsEnum;
			}
			return false;
		}

		static object Convert(Ctx ctx, string rhs, Type type, string field)
		{
			if (rhs == "null") return null;
			if (rhs.StartsWith("[") && rhs.EndsWith("]")) return Collection(ctx, rhs.Substring(1, rhs.Length - 2).Trim(), type, field);
			if (rhs.StartsWith("(") && rhs.EndsWith(")"))
			{
				float[] f = Tokens(rhs.Substring(1, rhs.Length - 2), ',').ConvertAll(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				float g(int k) => k < f.Length ? f[k] : 0f;
				if (type == typeof(Vector2)) return new Vector2(g(0), g(1));
				if (type == typeof(Vector3)) return new Vector3(g(0), g(1), g(2));
				if (type == typeof(Vector4)) return new Vector4(g(0), g(1), g(2), g(3));
				if (type == typeof(Color)) return new Color(g(0), g(1), g(2), f.Length > 3 ? f[3] : 1f);
				if (type == typeof(Quaternion)) return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(g(0), g(1), g(2), g(3));
				if (type == typeof(Rect)) return new Rect(g(0), g(1), g(2), g(3));
				throw new FormatException("tuple for " + type.Name);
			}
			string s = rhs.StartsWith("\"") ? Unquote(rhs) : rhs;
			if (type == typeof(string) || type == typeof(object)) return s;
			if (type == typeof(bool)) return s == "true";
			if (type.IsEnum)
			{
				long n;
				if (long.TryParse(s, out n)) return Enum.ToObject(type, n);
				// An enum takes a number or a member name with anything up to the last dot
				// dropped, so "Arrangement.Vertical" and "Vertical" both parse.
				return Enum.Parse(type, s.Substring(s.LastIndexOf('.') + 1));
			}
			if (IsNumeric(type))
			{
				decimal dv;
				// Text is parsed as decimal first and then changed to the field's numeric type; a
				// value outside decimal's range falls back to double parsing.
				if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out dv)) return System.Convert.ChangeType(dv, type, CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(double.Parse(s, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			}
			if (type == typeof(GameObject))
			{
				// a path the table lists as a prefab (and no child of that name) holds the prefab asset, as a row template
				GameObject asset = ctx.root.transform.Find(s) == null && Resources.Table.ContainsKey(s) ? Resources.Load(s, typeof(GameObject)) as GameObject : null;
				return asset != null ? asset : Child(ctx.root, s);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				Transform ch = s == "." ? ctx.root.transform : ctx.root.transform.Find(s);
				if (ch == null)
				{
					Object asset = Resources.Load(s, type);
					if (asset != null) return asset;
					ch = Child(ctx.root, s).transform;
				}
				return ch.GetComponent(type) ?? (type.IsAbstract ? null : ch.gameObject.AddComponent(type));
			}
			if (type == typeof(AnimationClip))
			{
				int c = s.LastIndexOf(':');
				AnimationClip clip = new AnimationClip { name = c < 0 ? s : s.Substring(0, c) };
				if (c >= 0) clip.length = float.Parse(s.Substring(c + 1), CultureInfo.InvariantCulture);
				return clip;
			}
			if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(s, type);
			throw new FormatException("cannot convert '" + rhs + "' to " + type.Name);
		}

		static object Collection(Ctx ctx, string inner, Type type, string field)
		{
			Type et = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (et == null) throw new FormatException(type.Name + " is not an array or List");
			List<object> items = new List<object>();
			int n;
			// "[N]" makes N default elements, GameObject and Component ones as children named
			// field plus index (cells0, cells1 ...); other text is split on commas and each item
			// converted to the element type.
			if (int.TryParse(inner, out n))
			{
				for (int i = 0; i < n; i++)
				{
					object v = null;
					if (et == typeof(GameObject)) v = Child(ctx.root, field + i);
					else if (typeof(Component).IsAssignableFrom(et)) v = et.IsAbstract ? null : Child(ctx.root, field + i).AddComponent(et);
					else if (et == typeof(string)) v = "";
					else if (et.IsValueType) v = Activator.CreateInstance(et);
					else if (et.GetConstructor(Type.EmptyTypes) != null && !typeof(Object).IsAssignableFrom(et)) v = Activator.CreateInstance(et);
					items.Add(v);
				}
			}
			else
			{
				List<string> toks = Tokens(inner, ',');
				for (int i = 0; i < toks.Count; i++) items.Add(Convert(ctx, toks[i], et, field + i));
			}
			if (type.IsArray)
			{
				Array a = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			IList l = (IList)Activator.CreateInstance(type);
			foreach (object o in items) l.Add(o);
			return l;
		}
	}

	// A field or property reached by name (public or not, over the type's bases).
	sealed class Member
	{
		FieldInfo m_f;
		PropertyInfo m_p;
		public Type Type { get { return m_f != null ? m_f.FieldType : m_p.PropertyType; } }
		public object Get(object o) { return m_f != null ? m_f.GetValue(o) : m_p.GetValue(o); }
		public void Set(object o, object v) { if (m_f != null) m_f.SetValue(o, v); else m_p.SetValue(o, v); }
		public static Member Find(Type type, string name)
		{
			// DeclaredOnly while walking the bases lets private members of base types be found; at
			// each level a field wins over a property of that name, and indexers are skipped.
			const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, bf);
				if (f != null) return new Member { m_f = f };
				PropertyInfo p = t.GetProperty(name, bf);
				if (p != null && p.GetIndexParameters().Length == 0) return new Member { m_p = p };
			}
			return null;
		}
	}
}
