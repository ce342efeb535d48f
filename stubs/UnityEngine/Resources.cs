// Stand-in for UnityEngine.Resources and TextAsset: files under the Resources folder, prefabs from the prefab table
// (Resources/prefabs.txt), blank named placeholders for art (atlases, fonts, textures, materials, sounds).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static Dictionary<string, PrefabTable.Entry> s_table;
		static string s_tableFile;
		// Paths that loaded nothing (for diagnosis).
		public static readonly HashSet<string> Missing = new HashSet<string>();

		public static string Root
		{
			get
			{
				string r = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				return string.IsNullOrEmpty(r) ? Path.Combine(AppContext.BaseDirectory, "Resources") : r;
			}
		}

		internal static Dictionary<string, PrefabTable.Entry> Table
		{
			get
			{
				string f = Path.Combine(Root, "prefabs.txt");
				if (s_table == null || s_tableFile != f) { s_table = PrefabTable.Parse(f); s_tableFile = f; }
				return s_table;
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim().Trim('/');
			Object o;
			if (!s_cache.TryGetValue(path, out o) || Object.IsNull(o))
			{
				o = null;
				PrefabTable.Entry e;
				if (Table.TryGetValue(path, out e)) o = PrefabTable.Build(e);
				else
				{
					string file = FindFile(path);
					if (file != null) o = new TextAsset(File.ReadAllBytes(file)) { name = Leaf(path) };
				}
				if (o != null) s_cache[path] = o;
			}
			Object r = Adapt(o, type);
			if (r == null)
			{
				string key = path + "|" + type.FullName;
				if (!s_cache.TryGetValue(key, out r) || Object.IsNull(r))
				{
					// Where nothing was found, this stub builds a blank named placeholder for
					// atlas, font, texture, material, audio, shader or animation types, so such a
					// load does not give null as Unity does for a missing asset.
					r = Adapt(Placeholder(path, type), type);
					if (r != null) s_cache[key] = r;
				}
			}
			if (r == null) Missing.Add(path);
			return r;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			path = path.Replace('\\', '/').Trim('/');
			List<Object> r = new List<Object>();
			// Only paths listed in the prefab table are gathered; files in the Resources folder
			// that the table does not list are never returned, unlike Unity, which loads every
			// asset under the folder.
			foreach (string k in Table.Keys)
				if (k.StartsWith(path + "/") || path.Length == 0) { Object o = Load(k, type); if (o != null) r.Add(o); }
			return r.ToArray();
		}

		/// <summary>
		/// This stub's UnloadUnusedAssets and UnloadAsset do nothing, unlike Unity, which frees
		/// assets from memory.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }
		internal static void ClearCache() { s_cache.Clear(); s_table = null; Missing.Clear(); }

		static Object Adapt(Object o, Type type)
		{
			if (Object.IsNull(o)) return null;
			if (type.IsInstanceOfType(o)) return o;
			if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return null;
		}

		static string Leaf(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

		static string FindFile(string path)
		{
			if (path.Length == 0) return null;
			string full = Path.Combine(Root, path);
			if (File.Exists(full)) return full;
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
			return null;
		}

		// Art kinds by the first folder of the path.
		static string FolderKind(string path)
		{
			string top = path.Split('/')[0].ToLowerInvariant();
			if (top.Contains("atlas")) return "atlas";
			if (top.Contains("font")) return "font";
			if (top.Contains("texture")) return "texture";
			if (top.Contains("material")) return "material";
			if (top.Contains("sound") || top.Contains("audio") || top.Contains("music")) return "audio";
			return null;
		}

		static Object Placeholder(string path, Type type)
		{
			string leaf = Leaf(path);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || !(type.Name.EndsWith("Atlas") || type.Name.EndsWith("Font"))) return null;
				GameObject g = new GameObject(leaf, true);
				g.AddComponent(type);
				return g;
			}
			string kind = FolderKind(path);
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				if (kind == "atlas" || kind == "font")
				{
					GameObject g = new GameObject(leaf, true);
					Type t = TypeFinder.Find(kind == "atlas" ? "UIAtlas" : "UIFont");
					if (t != null) g.AddComponent(t);
					return g;
				}
				type = kind == "texture" ? typeof(Texture2D) : kind == "material" ? typeof(Material) : kind == "audio" ? typeof(AudioClip) : null;
			}
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type == null || !(type == typeof(Texture2D) || type == typeof(Material) || type == typeof(Font) || type == typeof(AudioClip)
				|| type == typeof(Shader) || type == typeof(AnimationClip))) return null;
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = leaf;
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}
}
