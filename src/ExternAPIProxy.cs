/*
 * Static entry points for sharing and event logging. Every method takes its values as strings and
 * has an empty body, so each call has no effect here.
 */
using UnityEngine;

public class ExternAPIProxy
{
	/// <summary>
	/// Sharing a message and screenshot URL does nothing here.
	/// </summary>
	public static void ShareMessageAndImageWithFriends(string message, string screenShotURL)
	{
	}
	
	/// <summary>
	/// IDs 1 to 3 share one signature: a battle ID, a result and reward values, all passed as
	/// strings.
	/// </summary>
	public static void LogEvent_ID1(string battleID, string result, string rewardSilver, string rewardGold, string rewardItem, string rewardCardID)
	{
	}
	
	public static void LogEvent_ID2(string battleID, string result, string rewardSilver, string rewardGold, string rewardItem, string rewardCardID)
	{
	}
	
	public static void LogEvent_ID3(string battleID, string result, string rewardSilver, string rewardGold, string rewardItem, string rewardCardID)
	{
	}
	
	public static void LogEvent_ID4(string times, string costgold)
	{
	}
	
	public static void LogEvent_ID5(string times)
	{
	}

	public static void LogEvent_ID6(string cid, string result)
	{
	}
		
	public static void LogEvent_ID7(string cid, string result)
	{
	}
	
	public static void LogEvent_ID8(string times)
	{
	}
	
	public static void LogEvent_ID9(string times)
	{
	}
	
	public static void LogEvent_ID10(string times)
	{
	}
	
	public static void LogEvent_ID11(string result, string gold, string silver)
	{
	}
	
	/// <summary>
	/// IDs 12, 19, 20 and 21 take no arguments.
	/// </summary>
	public static void LogEvent_ID12()
	{
	}
	
	public static void LogEvent_ID13(string cid, string result)
	{
	}
	
	public static void LogEvent_ID14(string cid, string result)
	{
	}
	
	public static void LogEvent_ID15(string main, string costCard, string costSilver, string upLevel)
	{
	}
	
	public static void LogEvent_ID16(string mainCard, string costCard, string costItemID, string resultCard)
	{
	}
	
	public static void LogEvent_ID17(string soldcard)
	{
	}
	
	public static void LogEvent_ID18(string cardBagID, string type)
	{
	}
	
	public static void LogEvent_ID19()
	{
	}
	
	public static void LogEvent_ID20()
	{
	}
	
	public static void LogEvent_ID21()
	{
	}
	
	public static void LogEvent_ID22(string questid, string level)
	{
	}
	
	public static void LogEvent_ID23(string itemid)
	{
	}
	
	public static void LogEvent_ID24(string rechargeGold)
	{
	}
	
	public static void LogEvent_ID25(string giftLevel)
	{
	}
	
	/// <summary>
	/// This one is spelled Logevent_ID26 with a lowercase "e", and callers must use that exact
	/// name.
	/// </summary>
	public static void Logevent_ID26(string item, string gold, string silver, string cardID)
	{
	}
	
	public static void LogEvent_ID27(string times)
	{
	}
}
