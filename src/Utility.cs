/*
 * Thin wrappers that forward messages to UnityEngine.Debug at log, warning and error level. The
 * overloads that take an Object pass it on as the context, so the log entry can point at that
 * object.
 */
using UnityEngine;

// The project's own static helper: every script logs through it.
public static class Utility
{
	public static void DebugLog(string msg)
	{
		Debug.Log(msg);
	}

	public static void DebugLog(string msg, Object context)
	{
		Debug.Log(msg, context);
	}

	public static void DebugLogWarning(string msg)
	{
		Debug.LogWarning(msg);
	}

	public static void DebugLogWarning(string msg, Object context)
	{
		Debug.LogWarning(msg, context);
	}

	public static void DebugLogError(string msg)
	{
		Debug.LogError(msg);
	}

	public static void DebugLogError(string msg, Object context)
	{
		Debug.LogError(msg, context);
	}
}
