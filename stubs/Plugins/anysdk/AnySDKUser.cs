// Stands in for the anysdk user plug-in (sign-in) and the project's glue for it (ILoginCallbackInterface,
// AnySDKCallbackHolder). Sign-in needs no device or account here: login() answers success at once to the
// registered callback with uid = env ANYSDK_UID (default "player1") and channel = env ANYSDK_CHANNEL
// (default "000000"). Other functions (tool bar, real-name, anti-addiction ...) are only logged.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace anysdk
{
	public interface ILoginCallbackInterface
	{
		void onUserPluginXInitSuccess (string msg);
		void onUserLoginSuccess (string msg);
		void onUserLoginNetworkError (string msg);
		void onUserLoginNoNeed (string msg);
		void onUserLoginFailed (string msg);
		void onUserAccountSwitchSuccess (string msg);
	}

	public static class AnySDKCallbackHolder
	{
		static ILoginCallbackInterface mLoginCallback;

		public static void setLoginCallback (ILoginCallbackInterface callback) { mLoginCallback = callback; }
		public static ILoginCallbackInterface getLoginCallback () { return mLoginCallback; }
	}

	public enum AnySDKToolBarPlaceEnum
	{
		kToolBarTopLeft = 1, kToolBarTopRight, kToolBarMidLeft, kToolBarMidRight, kToolBarBottomLeft, kToolBarBottomRight
	}

	public static class AnySDK
	{
		public static string getChannelId () { return Setting("ANYSDK_CHANNEL", "000000"); }

		internal static string Setting (string name, string def)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? def : v;
		}
	}

	public static class AnySDKUser
	{
		static readonly string[] mFunctions = { "logout", "exit", "submitLoginGameRole", "realNameRegister", "antiAddictionQuery", "showToolBar", "hideToolBar" };
		static bool mLogined;

		public static bool isPluginXSystemInitSucceeded () { return true; }
		public static bool isLogined () { return mLogined; }
		public static bool isSupportFunction (string functionName) { return Array.IndexOf(mFunctions, functionName) >= 0; }

		/// <summary>Answers success with {"uid": ANYSDK_UID, "channel": ANYSDK_CHANNEL}.</summary>
		public static void login ()
		{
			Hashtable msg = new Hashtable();
			msg["uid"] = AnySDK.Setting("ANYSDK_UID", "player1");
			msg["channel"] = AnySDK.getChannelId();
			mLogined = true;
			Debug.Log("[anysdk] login " + MiniJSON.JsonEncode(msg));
			ILoginCallbackInterface cb = AnySDKCallbackHolder.getLoginCallback();
			if (cb != null) cb.onUserLoginSuccess(MiniJSON.JsonEncode(msg));
		}

		/// <summary>"logout" signs out and answers through onUserAccountSwitchSuccess (the interface has no
		/// logout callback); every other function is logged only.</summary>
		public static void callFunction (string functionName) { Call(functionName, ""); }
		public static void callFunction (string functionName, Dictionary<string, string> data)
		{
			List<string> parts = new List<string>();
			if (data != null) foreach (KeyValuePair<string, string> kv in data) parts.Add(kv.Key + "=" + kv.Value);
			Call(functionName, string.Join(", ", parts));
		}
		public static void callFunction (string functionName, ArrayList data)
		{
			List<string> parts = new List<string>();
			if (data != null) foreach (object o in data) parts.Add(Convert.ToString(o));
			Call(functionName, string.Join(", ", parts));
		}

		static void Call (string functionName, string data)
		{
			Debug.Log("[anysdk] " + functionName + "(" + data + ")");
			if (functionName != "logout" || !mLogined) return;
			mLogined = false;
			ILoginCallbackInterface cb = AnySDKCallbackHolder.getLoginCallback();
			if (cb != null) cb.onUserAccountSwitchSuccess("logout");
		}
	}
}
