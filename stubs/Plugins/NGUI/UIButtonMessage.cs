// Stands in for NGUI 2.x UIButtonMessage: on its trigger it calls functionName on every script of target
// (this object when target is null), passing the clicked gameObject when the method takes a parameter.
// The engine's prefab loader adds it for `child -> Handler` lines and sets target/functionName.
using System;
using System.Reflection;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
	void OnHover (bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}
	void OnPress (bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
	}

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		// A disabled button has no live collider in NGUI, so it gets no events.
		UIButton btn = GetComponent<UIButton>();
		if (btn != null && !btn.isEnabled) return;
		if (target == null) target = gameObject;
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>()) Call(t.gameObject, functionName, gameObject);
		}
		else Call(target, functionName, gameObject);
	}

	/// <summary>As Unity's SendMessage with an argument: every script of go with a method of that name
	/// (any access) is called, with arg when the method takes one parameter, without it when it takes none.</summary>
	public static void Call (GameObject go, string method, object arg)
	{
		if (go == null) return;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			if (mb == null) continue;
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = Find(t, method, arg);
				if (m == null) continue;
				try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
				catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
				break;
			}
		}
	}

	static MethodInfo Find (Type t, string name, object arg)
	{
		MethodInfo none = null;
		foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (m.Name != name) continue;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
			if (ps.Length == 0) none = m;
		}
		return none;
	}
}
