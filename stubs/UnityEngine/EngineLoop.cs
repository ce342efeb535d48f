// Stand-in for the Unity player loop: frames (Start/Update/coroutines/LateUpdate/destroys), game time, waiting on I/O.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameStep = 1f / 30f;
		// While any returns true (a reply pending, a WWW not done) Frame() waits real time before advancing game time.
		public static readonly List<Func<bool>> Waiters = new List<Func<bool>>();
		public static float WaitCapSeconds = 15f;
		// Exceptions thrown by game callbacks (logged, as Unity does, and kept here for tests).
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();
		internal static readonly List<ITick> s_tickers = new List<ITick>();
		static readonly List<KeyValuePair<Object, double>> s_destroys = new List<KeyValuePair<Object, double>>();
		internal static double s_time;
		internal static int s_frame;
		static bool s_inEndOfFrame;
		static DateTime? s_waitSince;

		internal class Invocation { public MonoBehaviour owner; public string name; public double at; public float rate; }
		internal interface ITick { bool Tick(float dt); Component Owner { get; } }

		public static GameObject[] Roots()
		{
			return s_objects.FindAll(g => !g.m_destroyed && !g.m_template && g.transform.m_parent == null).ToArray();
		}

		public static void Frame()
		{
			WaitForWaiters();
			s_frame++;
			s_time += UnityEngine.Time.deltaTime;
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled) { mb.m_started = true; any = true; Call(mb, "Start"); }
				if (!any) break;
			}
			MonoBehaviour[] snap = s_behaviours.ToArray();
			// FixedUpdate runs exactly once per frame here, whatever fixedDeltaTime is. Unity runs
			// it in fixedDeltaTime steps, which can mean zero or several calls in one frame.
			foreach (MonoBehaviour mb in snap) if (mb.m_started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in snap) if (mb.m_started && mb.isActiveAndEnabled) Call(mb, "Update");
			RunInvokes();
			RunRoutines(false);
			foreach (ITick t in s_tickers.ToArray())
			{
				Component c = t.Owner;
				if (c.m_destroyed) { s_tickers.Remove(t); continue; }
				if (c.gameObject.activeInHierarchy && !t.Tick(UnityEngine.Time.deltaTime)) s_tickers.Remove(t);
			}
			foreach (MonoBehaviour mb in s_behaviours.ToArray()) if (mb.m_started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
			s_inEndOfFrame = true;
			try { RunRoutines(true); } finally { s_inEndOfFrame = false; }
			RunDestroys();
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_objects.RemoveAll(g => g.m_destroyed);
		}

		// Runs frames for the given span of unscaled time (30 frames a second), whatever Time.timeScale is.
		public static void RunFor(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameStep - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		public static bool RunUntil(Func<bool> cond, float maxSeconds = 30f)
		{
			int n = (int)Math.Ceiling(maxSeconds / FrameStep - 1e-4);
			for (int i = 0; i < n; i++)
			{
				if (cond()) return true;
				Frame();
			}
			return cond();
		}

		public static void Reset()
		{
			foreach (GameObject g in s_objects.ToArray())
				if (!g.m_destroyed && g.transform.m_parent == null)
					try { g.DestroyNow(); } catch (Exception e) { Debug.LogException(e); }
			s_objects.Clear(); s_behaviours.Clear(); s_routines.Clear(); s_invokes.Clear(); s_tickers.Clear(); s_destroys.Clear();
			s_time = 0; s_frame = 0; s_waitSince = null;
			UnityEngine.Time.timeScale = 1f;
			Waiters.Clear(); Errors.Clear();
			Resources.ClearCache();
			PlayerPrefs.Reload();
		}

		static bool AnyWaiter()
		{
			foreach (Func<bool> f in Waiters.ToArray())
				try { if (f()) return true; } catch (Exception e) { Debug.LogException(e); }
			return false;
		}

		static void WaitForWaiters()
		{
			if (!AnyWaiter()) { s_waitSince = null; return; }
			if (s_waitSince == null) s_waitSince = DateTime.UtcNow;
			while ((DateTime.UtcNow - s_waitSince.Value).TotalSeconds < WaitCapSeconds)
			{
				Thread.Sleep(1);
				if (!AnyWaiter()) { s_waitSince = null; return; }
			}
		}

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static void Call(Component c, string name)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			MethodInfo m = Array.Find(Messenger.Methods(mb.GetType(), name), x => x.GetParameters().Length == 0);
			if (m == null) return;
			try
			{
				object r = m.Invoke(mb, null);
				if (r is IEnumerator && !mb.m_destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		internal static void Wake(Component c)
		{
			if (c.m_destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) { if (!c.m_engineAwoken) { c.m_engineAwoken = true; c.EngineAwake(); } return; }
			if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake"); }
			if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) { mb.m_enableCalled = true; Call(mb, "OnEnable"); }
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_awoken || mb.m_destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.m_enabled && !mb.m_enableCalled) { mb.m_enableCalled = true; Call(mb, "OnEnable"); }
			else if (!mb.m_enabled && mb.m_enableCalled) { mb.m_enableCalled = false; Call(mb, "OnDisable"); }
		}

		// Applies a change (activation, parenting, destroy) to the tree at root, then sends Awake/OnEnable/OnDisable as Unity does.
		internal static void ChangeHierarchy(GameObject root, Action mutate)
		{
			List<GameObject> objs = new List<GameObject>(root.Walk(true));
			bool[] before = objs.ConvertAll(g => g.activeInHierarchy).ToArray();
			mutate();
			for (int i = 0; i < objs.Count; i++)
			{
				GameObject g = objs[i];
				if (before[i] == g.activeInHierarchy) continue;
				foreach (Component c in g.m_components.ToArray())
				{
					if (c.m_destroyed) continue;
					MonoBehaviour mb = c as MonoBehaviour;
					if (before[i]) { if (g.activeInHierarchy) break; if (mb != null && mb.m_enableCalled) { mb.m_enableCalled = false; Call(mb, "OnDisable"); } if (mb != null) StopAll(mb, false); }
					else { if (!g.activeInHierarchy) break; Wake(c); }
				}
			}
		}

		internal static void Step(Coroutine c)
		{
			if (c.m_done) return;
			c.m_waitFor = null; c.m_www = null; c.m_endOfFrame = false;
			bool more;
			try { more = c.m_routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (c.m_done) return;
			if (!more) { Finish(c); return; }
			object y = c.m_routine.Current;
			c.m_resumeFrame = s_frame + 1;
			c.m_resumeTime = 0;
			if (y is WaitForSeconds) c.m_resumeTime = s_time + ((WaitForSeconds)y).m_Seconds;
			else if (y is WaitForEndOfFrame) { c.m_endOfFrame = true; if (!s_inEndOfFrame) c.m_resumeFrame = s_frame; }
			else if (y is WWW) c.m_www = (WWW)y;
			else
			{
				Coroutine k = y as Coroutine;
				if (y is IEnumerator && !c.m_owner.m_destroyed) k = c.m_owner.StartCoroutine((IEnumerator)y);
				if (k != null && !k.m_done) { c.m_waitFor = k; k.m_waiters.Add(c); }
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			s_routines.Remove(c);
			foreach (Coroutine w in c.m_waiters.ToArray()) if (!w.m_done && w.m_waitFor == c) Step(w);
		}

		internal static void Stop(Coroutine c)
		{
			if (c.m_done) return;
			c.m_done = true;
			s_routines.Remove(c);
			foreach (Coroutine w in c.m_waiters) if (w.m_waitFor == c) { w.m_waitFor = null; w.m_resumeFrame = s_frame + 1; }
		}

		internal static void StopAll(MonoBehaviour mb, bool withInvokes)
		{
			foreach (Coroutine c in s_routines.ToArray()) if (c.m_owner == mb) Stop(c);
			if (withInvokes) s_invokes.RemoveAll(i => i.owner == mb);
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_routines.ToArray())
			{
				if (c.m_done || c.m_waitFor != null || c.m_endOfFrame != endOfFrame || s_frame < c.m_resumeFrame) continue;
				if (c.m_www != null ? !c.m_www.isDone : s_time < c.m_resumeTime - 1e-6) continue;
				Step(c);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.at > s_time + 1e-6 || !s_invokes.Contains(i)) continue;
				if (i.owner.m_destroyed) { s_invokes.Remove(i); continue; }
				if (i.rate > 0f) i.at += i.rate; else s_invokes.Remove(i);
				if (!Messenger.Invoke(i.owner, i.name, null, false)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		internal static void ScheduleDestroy(Object obj, float t) { s_destroys.Add(new KeyValuePair<Object, double>(obj, s_time + Math.Max(0f, t))); }

		static void RunDestroys()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				List<KeyValuePair<Object, double>> due = s_destroys.FindAll(d => d.Value <= s_time + 1e-6);
				if (due.Count == 0) return;
				s_destroys.RemoveAll(d => d.Value <= s_time + 1e-6);
				foreach (KeyValuePair<Object, double> d in due) if (!Object.IsNull(d.Key)) d.Key.DestroyNow();
			}
		}
	}

	public static class Time
	{
		static float s_timeScale = 1f;
		static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get { return (float)EngineLoop.s_time; } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float unscaledTime { get { return EngineLoop.s_frame * EngineLoop.FrameStep; } }
		/// <summary>
		/// Always a fixed 1/30 second times timeScale here, whereas in Unity it follows the
		/// measured frame time, capped by maximumDeltaTime.
		/// </summary>
		public static float deltaTime { get { return EngineLoop.FrameStep * s_timeScale; } }
		public static float unscaledDeltaTime { get { return EngineLoop.FrameStep; } }
		/// <summary>
		/// Not smoothed here: it equals deltaTime, whereas Unity averages it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		/// <summary>
		/// Stored but never read here, so deltaTime is never capped by it.
		/// </summary>
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return EngineLoop.s_frame; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
		/// <summary>
		/// Stored but ignored here, whereas in Unity a non-zero value makes game time advance by
		/// 1/captureFramerate each frame.
		/// </summary>
		public static int captureFramerate { get; set; }
	}
}
