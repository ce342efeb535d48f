// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// The billing address (billingBaseUrl): the payment side records a paid order there for a passport; the game
// server credits it once when the client asks (BillingReq).
//   POST /billing/order  passport, productid, orderid  -> result (0, -1 unknown product or no passport)
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		public class Order
		{
			public string Passport, ProductId, OrderId;
			public int Gold;
			public bool Credited;
		}

		/// <summary>Every recorded order, in arrival order.</summary>
		public readonly List<Order> Orders = new List<Order>();

		object HttpBilling(string path, Dictionary<string, string> form)
		{
			if (path.TrimEnd('/') != "/billing/order")
			{
				return null;
			}
			string passport = Field(form, "passport"), product = Field(form, "productid");
			int gold;
			if (passport.Length == 0 || !int.TryParse(PaymentManager.goldCountFromProductID(product), out gold))
			{
				return new { result = -1 };
			}
			Orders.Add(new Order { Passport = passport, ProductId = product, OrderId = Field(form, "orderid"), Gold = gold });
			return new { result = 0 };
		}
	}
}
