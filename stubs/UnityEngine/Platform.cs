// Stand-in for Unity's platform services: Debug, Input, Screen, Application, SystemInfo, PlayerPrefs (a file),
// AndroidJavaClass/AndroidJavaObject (no device: logged, default results), attributes and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Debug
	{
		// Silences the console output (callbacks still run).
		public static bool Quiet;
		public static event Action<LogType, string> Logged;
		/// <summary>
		/// Always true in this stub, while Unity returns false in non-development player builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static void Write(LogType type, object message, Object context)
		{
			string s = message == null ? "Null" : message.ToString();
			Action<LogType, string> h = Logged;
			if (h != null) h(type, s);
			Application.Dispatch(s, type);
			if (Quiet) return;
			if (type == LogType.Log) Console.Out.WriteLine(s);
			else if (type == LogType.Warning) Console.Out.WriteLine("Warning: " + s);
			else Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + s);
		}
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		public static void LogException(Exception e) { Write(LogType.Exception, e, null); }
		public static void LogException(Exception e, Object context) { Write(LogType.Exception, e, context); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message ?? "Assertion failed", null); }
		/// <summary>
		/// DrawLine, DrawRay and Break do nothing here, while in Unity they draw in the Scene view
		/// and pause the Editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// No input device: nothing is pressed, and nothing touched but what the Player host's drag sets in touches.
	public static class Input
	{
		public static int touchCount { get { return touches.Length; } }
		/// <summary>
		/// touches and mousePosition are settable in this stub, while Unity's are read-only and
		/// come from the device.
		/// </summary>
		public static Touch[] touches { get; set; } = new Touch[0];
		/// <summary>
		/// An index past the end gives a default Touch here, where Unity throws.
		/// </summary>
		public static Touch GetTouch(int index) { return index < touches.Length ? touches[index] : new Touch(); }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static bool mousePresent { get { return false; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
		public static string compositionString { get { return ""; } }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetButton(string name) { return false; }
		public static bool GetButtonDown(string name) { return false; }
		public static bool GetButtonUp(string name) { return false; }
		public static float GetAxis(string name) { return 0f; }
		public static float GetAxisRaw(string name) { return 0f; }
	}

	public struct Resolution { public int width { get; set; } public int height { get; set; } public int refreshRate { get; set; } }

	public static class Screen
	{
		/// <summary>
		/// width and height are settable and start at 960 by 640, and dpi is fixed, while Unity's
		/// are read-only and report the actual display.
		/// </summary>
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get { return 160f; } }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		/// <summary>
		/// preferredRefreshRate is ignored and the change takes effect at once, while Unity applies
		/// a new resolution when the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate = 0) { width = w; height = h; fullScreen = full; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		static LogCallback s_callback;
		public static event LogCallback logMessageReceived;
		public static void RegisterLogCallback(LogCallback handler) { s_callback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_callback = handler; }
		internal static void Dispatch(string s, LogType t)
		{
			LogCallback a = s_callback, b = logMessageReceived;
			// The stack trace is always empty here, while Unity passes the stack trace of the
			// logging call.
			if (a != null) a(s, "", t);
			if (b != null) b(s, "", t);
		}

		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform p;
				// Read from the UNITY_PLATFORM variable and falls back to LinuxPlayer, while Unity
				// reports the platform the player runs on.
				return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out p) ? p : RuntimePlatform.LinuxPlayer;
			}
		}
		public static string persistentDataPath
		{
			get
			{
				// Comes from UNITY_PERSISTENT_DATA_PATH or a folder under the temp directory, and
				// the folder is created on every read, while Unity gives a fixed per-application
				// folder.
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isLoadingLevel { get { return false; } }
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "Main";
		public static int levelCount { get { return 1; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// These values, along with systemLanguage and internetReachability, are fixed in this
		/// stub, while Unity reads them from the player settings, the OS and the network.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "4.6.0f1"; } }
		public static string bundleIdentifier { get { return "com.standin.game"; } }
		public static string productName { get { return "Game"; } }
		public static string companyName { get { return ""; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static event Action Quitting;
		/// <summary>
		/// Only logs and raises Quitting, while in a Unity player the application exits.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); Action q = Quitting; if (q != null) q(); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
		/// <summary>
		/// LoadLevel only logs and records the index or name, and the async forms finish at once,
		/// while Unity replaces the loaded scene and destroys its objects.
		/// </summary>
		public static void LoadLevel(int index) { Debug.Log("Application.LoadLevel " + index); loadedLevel = index; }
		public static void LoadLevel(string name) { Debug.Log("Application.LoadLevel " + name); loadedLevelName = name; }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
	}

	public static class SystemInfo
	{
		static string s_id, s_idPath;
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Comes from UNITY_DEVICE_ID, or else from a random GUID kept in a device_id file
				// under persistentDataPath and cached per path, while Unity derives it from the
				// device.
				string env = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
				if (!string.IsNullOrEmpty(env)) return env;
				string f = Path.Combine(Application.persistentDataPath, "device_id");
				if (s_id != null && s_idPath == f) return s_id;
				s_idPath = f;
				s_id = File.Exists(f) ? File.ReadAllText(f).Trim() : "";
				if (s_id.Length == 0) { s_id = Guid.NewGuid().ToString("N"); File.WriteAllText(f, s_id); }
				return s_id;
			}
		}
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return "standin"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static string processorType { get { return "cpu"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "none"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsShadows { get { return false; } }
	}

	// Keys persist to <persistentDataPath>/PlayerPrefs.txt, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_data;
		static string s_file;
		static readonly object s_lock = new object();

		static Dictionary<string, object> Data
		{
			get
			{
				if (s_data != null) return s_data;
				s_file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				s_data = new Dictionary<string, object>();
				if (File.Exists(s_file))
					foreach (string line in File.ReadAllLines(s_file, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") s_data[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") s_data[k] = float.Parse(v, CultureInfo.InvariantCulture);
						else s_data[k] = v;
					}
				return s_data;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		// Re-reads the file from the current Application.persistentDataPath (EngineLoop.Reset calls it).
		public static void Reload() { lock (s_lock) s_data = null; }
		public static void Save()
		{
			lock (s_lock)
			{
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, object> kv in Data)
				{
					string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
					string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
					b.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
				}
				File.WriteAllText(s_file, b.ToString(), new UTF8Encoding(false));
			}
		}
		/// <summary>
		/// Every Set, DeleteKey and DeleteAll writes the whole file at once, while Unity keeps
		/// changes in memory until Save or quitting.
		/// </summary>
		static void Set(string key, object v) { lock (s_lock) Data[key] = v; Save(); }
		static T Get<T>(string key, T def) { lock (s_lock) { object v; return Data.TryGetValue(key, out v) && v is T ? (T)v : def; } }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { lock (s_lock) return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_lock) Data.Remove(key); Save(); }
		public static void DeleteAll() { lock (s_lock) Data.Clear(); Save(); }
	}

	// No Android device here: every call is logged and returns the default value.
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string m_className;
		protected AndroidJavaObject(string className, bool isClass) { m_className = className; }
		public AndroidJavaObject(string className, params object[] args) { m_className = className; Log("new " + className, args); }
		protected void Log(string what, object[] args)
		{
			Debug.Log("[Android] " + what + "(" + (args == null ? "" : string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString()))) + ") - no device");
		}
		public void Call(string methodName, params object[] args) { Log(m_className + "." + methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(m_className + "." + methodName, args); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Log(m_className + "." + methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log(m_className + "." + methodName, args); return default(T); }
		public T Get<T>(string fieldName) { Log(m_className + ".get " + fieldName, null); return default(T); }
		public void Set<T>(string fieldName, T val) { Log(m_className + ".set " + fieldName, new object[] { val }); }
		public T GetStatic<T>(string fieldName) { Log(m_className + ".get " + fieldName, null); return default(T); }
		public void SetStatic<T>(string fieldName, T val) { Log(m_className + ".set " + fieldName, new object[] { val }); }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { Log("class " + className, null); }
	}

	public class AndroidJavaProxy
	{
		public readonly AndroidJavaClass javaInterface;
		public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
		/// <summary>
		/// Always returns null here, while Unity's proxy calls the C# method with the matching
		/// name.
		/// </summary>
		public virtual AndroidJavaObject Invoke(string methodName, object[] args) { return null; }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }
	public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
	/// <summary>
	/// Both discard their arguments here, while Unity keeps them in public fields (tooltip, and min
	/// and max).
	/// </summary>
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	public enum LightShadows { None, Hard, Soft }
	public enum LightType { Spot, Directional, Point, Area }
	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public enum SystemLanguage { Chinese, English, Japanese, Korean, ChineseSimplified, ChineseTraditional, Unknown }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
}
