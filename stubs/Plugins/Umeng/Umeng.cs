// Stands in for the Umeng analytics plug-in (Umeng.Analytics, Umeng.GA): nothing is sent anywhere; every
// call is kept in the public list Analytics.Events (name + attributes) and logged with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
	public class UmengEvent
	{
		public string Name;
		public Dictionary<string, string> Attributes;

		public override string ToString ()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> kv in Attributes) parts.Add(kv.Key + "=" + kv.Value);
			return Name + " {" + string.Join(", ", parts) + "}";
		}
	}

	public class Analytics
	{
		/// <summary>Every recorded call, oldest first (tests may Clear() it).</summary>
		public static readonly List<UmengEvent> Events = new List<UmengEvent>();

		internal static void Record (string name, params string[] keyValues)
		{
			UmengEvent e = new UmengEvent();
			e.Name = name;
			e.Attributes = new Dictionary<string, string>();
			// Pairs are read two at a time, so a trailing key with no value is dropped and a
			// repeated key keeps its last value; with no pairs the event gets an empty attribute
			// set.
			for (int i = 0; i + 1 < keyValues.Length; i += 2) e.Attributes[keyValues[i]] = keyValues[i + 1];
			Record(e);
		}

		static void Record (UmengEvent e)
		{
			lock (Events) Events.Add(e);
			Debug.Log("[Umeng] " + e);
		}

		public static void StartWithAppKeyAndChannelId (string appKey, string channelId)
		{
			Record("StartWithAppKeyAndChannelId", "appKey", appKey, "channelId", channelId);
		}

		public static void Event (string eventId) { Record(eventId); }
		public static void Event (string eventId, string label) { Record(eventId, "label", label); }
		public static void Event (string eventId, Dictionary<string, string> attributes)
		{
			UmengEvent e = new UmengEvent();
			e.Name = eventId;
			e.Attributes = (attributes != null) ? new Dictionary<string, string>(attributes) : new Dictionary<string, string>();
			Record(e);
		}
	}

	public class GA : Analytics
	{
		public enum Gender { Unknown, Male, Female }

		public static void StartLevel (string level) { Record("GA.StartLevel", "level", level); }
		public static void FinishLevel (string level) { Record("GA.FinishLevel", "level", level); }
		public static void FailLevel (string level) { Record("GA.FailLevel", "level", level); }
		public static void SetUserLevel (string level) { Record("GA.SetUserLevel", "level", level); }
		public static void SetUserInfo (string userId, Gender gender, int age, string platform)
		{
			Record("GA.SetUserInfo", "userId", userId, "gender", gender.ToString(), "age", age.ToString(), "platform", platform);
		}
		public static void Buy (string item, int amount, double price)
		{
			Record("GA.Buy", "item", item, "amount", amount.ToString(), "price", price.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
