// Stand-in for Unity asset types (Texture, Texture2D, Material, Shader, Font, AudioClip, AnimationClip): named state, no pixels.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			m_pixels = new Color[Math.Max(0, width * height)];
		}
		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }
		/// <summary>
		/// Builds a new texture on every call, whereas Unity hands back one shared built-in
		/// texture.
		/// </summary>
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.m_pixels[i] = Color.white; return t; } }
		/// <summary>
		/// Out-of-range coordinates are always clamped here, whereas Unity wraps them when wrapMode
		/// is Repeat.
		/// </summary>
		int Index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
		public Color GetPixel(int x, int y) { return m_pixels.Length == 0 ? Color.clear : m_pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { if (m_pixels.Length > 0) m_pixels[Index(x, y)] = c; }
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; return true; }
		/// <summary>
		/// Decodes nothing: size and pixels stay as they were, whereas Unity replaces them with the
		/// decoded image.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public sealed class Shader : Object
	{
		/// <summary>
		/// Never gives null, whereas Unity returns null for a shader name it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public bool isSupported { get { return true; } }
		public int renderQueue { get; set; } = 2000;
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { if (source != null) { shader = source.shader; CopyPropertiesFromMaterial(source); name = source.name; } }
		public Material(string contents) { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		T Get<T>(string p, T def) { object v; return m_props.TryGetValue(p, out v) && v is T ? (T)v : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		/// <summary>
		/// Always true here, whereas in Unity the answer depends on the properties the shader
		/// declares.
		/// </summary>
		public bool HasProperty(string p) { return true; }
		public Color GetColor(string p) { return Get(p, Color.white); }
		public void SetColor(string p, Color c) { m_props[p] = c; }
		public Texture GetTexture(string p) { return Get<Texture>(p, null); }
		public void SetTexture(string p, Texture t) { m_props[p] = t; }
		public float GetFloat(string p) { return Get(p, 0f); }
		public void SetFloat(string p, float v) { m_props[p] = v; }
		public int GetInt(string p) { return (int)GetFloat(p); }
		public void SetInt(string p, int v) { SetFloat(p, v); }
		public Vector4 GetVector(string p) { return Get(p, Vector4.zero); }
		public void SetVector(string p, Vector4 v) { m_props[p] = v; }
		public Vector2 GetTextureOffset(string p) { return Get(p + "_ST.offset", Vector2.zero); }
		public void SetTextureOffset(string p, Vector2 v) { m_props[p + "_ST.offset"] = v; }
		public Vector2 GetTextureScale(string p) { return Get(p + "_ST.scale", Vector2.one); }
		public void SetTextureScale(string p, Vector2 v) { m_props[p + "_ST.scale"] = v; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (KeyValuePair<string, object> kv in m.m_props) m_props[kv.Key] = kv.Value; }
		public void SetPass(int pass) { }
		public string[] shaderKeywords { get; set; } = new string[0];
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public bool dynamic { get; set; }
		public int fontSize { get; set; } = 16;
		public int lineHeight { get; set; } = 16;
		public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
		public bool HasCharacter(char c) { return true; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int samples { get; set; } = 44100;
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public bool isReadyToPlay { get { return true; } }
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}
}
