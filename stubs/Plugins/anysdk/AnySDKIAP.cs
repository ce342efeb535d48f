// Stands in for the anysdk IAP (billing) plug-in. No payment can be made here: payForProduct answers
// "fail" to PaymentManager.Message, as the native SDK did through UnitySendMessage. Only a test's own call
// to SetPaidForTest(true) makes it record the order and answer "succeed"; no start path calls it. The paid
// order is recorded, as the payment platform would, by an HTTP POST to the billing address the service list
// gave (PlayerPrefs "billingBaseUrl") + "order"; if that fails the answer is "fail".
using System.Collections.Generic;
using System.Net.Http;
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
			string product = (info != null && info.ContainsKey("Product_Id")) ? info["Product_Id"] : "";
			if (mPaidForTest && RecordOrder(info, product))
			{
				PaidOrders.Add(new Dictionary<string, string>(info));
				result = "succeed";
			}
			Debug.Log("[anysdk IAP] payForProduct " + product + " -> " + result);
			PaymentManager pm = Object.FindObjectOfType(typeof(PaymentManager)) as PaymentManager;
			if (pm != null) pm.gameObject.SendMessage("Message", result, SendMessageOptions.DontRequireReceiver);
		}

		static bool RecordOrder (Dictionary<string, string> info, string product)
		{
			string url = PlayerPrefs.GetString("billingBaseUrl");
			string passport = info != null && info.ContainsKey("Role_Id") ? info["Role_Id"] : "";
			if (string.IsNullOrEmpty(url) || passport.Length == 0) return false;
			try
			{
				using (HttpClient http = new HttpClient())
				{
					FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> {
						{ "passport", passport }, { "productid", product }, { "orderid", System.Guid.NewGuid().ToString("N") } });
					HttpResponseMessage reply = http.PostAsync(url.TrimEnd('/') + "/order", form).GetAwaiter().GetResult();
					string text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					return reply.IsSuccessStatusCode && text.Contains("\"result\":0");
				}
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("[anysdk IAP] billing record failed: " + e.Message);
				return false;
			}
		}
	}
}
