// Stands in for the platform share SDK (screenshot capture and social share). Nothing is captured
// or posted: every call is recorded in the public lists below, and each share is logged with Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public static class ShareService
{
	public static List<string> Screenshots = new List<string>();
	public static List<string> Shares = new List<string>();

	public static void CaptureScreenshot(string fileName)
	{
		Screenshots.Add(fileName);
	}

	public static void Share(string text, string imageFile)
	{
		string share = text + " [" + imageFile + "]";
		Shares.Add(share);
		Debug.Log("[Share] " + share);
	}
}
