// Stands in for the anysdk IAP (billing) plug-in. No payment can be made here: payForProduct answers
// "fail" to PaymentManager.Message, as the native SDK did through UnitySendMessage. Only a test's own call
// to SetPaidForTest(true) makes it record the order and answer "succeed"; no start path calls it.
using System.Collections.Generic;
using UnityEngine;

namespace anysdk
{
	public static class AnySDKIAP
	{
		static bool mPaidForTest;

		/// <summary>Orders accepted while SetPaidForTest(true) was on (copies of the payForProduct data).</summary>
		public static readonly List<Dictionary<string, string>> PaidOrders = new List<Dictionary<string, string>>();

		/// <summary>FOR TESTS ONLY: true makes the next purchases succeed; the default (false) answers unpaid.</summary>
		public static void SetPaidForTest (bool paid) { mPaidForTest = paid; }

		/// <summary>Nothing is pending between calls here: each payment is answered at once.</summary>
		public static void resetPayStatus () { }

		public static void payForProduct (Dictionary<string, string> info)
		{
			string result = "fail";
			if (mPaidForTest)
			{
				PaidOrders.Add(new Dictionary<string, string>(info ?? new Dictionary<string, string>()));
				result = "succeed";
			}
			string product = (info != null && info.ContainsKey("Product_Id")) ? info["Product_Id"] : "";
			Debug.Log("[anysdk IAP] payForProduct " + product + " -> " + result);
			PaymentManager pm = Object.FindObjectOfType(typeof(PaymentManager)) as PaymentManager;
			if (pm != null) pm.gameObject.SendMessage("Message", result, SendMessageOptions.DontRequireReceiver);
		}
	}
}
