// Stand-in for UnityEngine.MonoBehaviour: coroutines (StartCoroutine/StopCoroutine) and Invoke; yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_enableCalled;
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartRoutine(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo[] ms = Messenger.Methods(GetType(), methodName);
			MethodInfo m = Array.Find(ms, x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType) && x.GetParameters().Length == (value == null ? 0 : 1))
				?? Array.Find(ms, x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			IEnumerator e;
			try { e = (IEnumerator)m.Invoke(this, args); }
			catch (TargetInvocationException ex) { EngineLoop.Report(ex.InnerException ?? ex); return null; }
			return StartRoutine(e, methodName);
		}
		Coroutine StartRoutine(IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (m_destroyed || gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = this, m_routine = routine, m_name = name };
			EngineLoop.s_routines.Add(c);
			EngineLoop.Step(c);
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in EngineLoop.s_routines.ToArray()) if (c.m_owner == this && c.m_name == methodName) EngineLoop.Stop(c); }
		public void StopCoroutine(IEnumerator routine) { if (routine == null) throw new NullReferenceException("routine is null"); foreach (Coroutine c in EngineLoop.s_routines.ToArray()) if (c.m_owner == this && c.m_routine == routine) EngineLoop.Stop(c); }
		public void StopCoroutine(Coroutine routine) { if (routine == null) throw new NullReferenceException("routine is null"); if (routine.m_owner == this) EngineLoop.Stop(routine); }
		public void StopAllCoroutines() { EngineLoop.StopAll(this, false); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.s_invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, at = EngineLoop.s_time + Math.Max(0f, time), rate = repeatRate });
		}
		public void CancelInvoke() { EngineLoop.s_invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { EngineLoop.s_invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
		public bool IsInvoking() { return EngineLoop.s_invokes.Exists(i => i.owner == this); }
		public bool IsInvoking(string methodName) { return EngineLoop.s_invokes.Exists(i => i.owner == this && i.name == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// isDone is always true and progress always 1 in this stub, and allowSceneActivation is
		/// stored but never read. Unity's AsyncOperation reports the load as it advances, and it
		/// holds the load short of done while allowSceneActivation is false.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done, m_endOfFrame;
		internal int m_resumeFrame;
		internal double m_resumeTime;
		internal Coroutine m_waitFor;
		internal WWW m_www;
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
		internal Coroutine() { }
	}
}
