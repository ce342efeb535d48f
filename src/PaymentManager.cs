/*
 * Starts in-app purchases through AnySDK and handles callback messages from the native side.
 * Paying reads account and server details from PlayerPrefs and builds a product ID by appending
 * the numeric ID to kProductID. payForProduct then fills the order dictionary with the price and
 * gold amount looked up from that ID, plus the main player's name, level and gold balance. A
 * "succeed" message asks the server for the bill through NetSender, and login success is forwarded
 * to the registered AnySDK login callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaymentManager : MonoBehaviour
{
    
    private AndroidJavaClass cls_UnityPlayer;
    private AndroidJavaObject obj_Activity;
    
    /// <summary>
    /// Product IDs are this prefix followed by a number, matched for 1 to 11 in the lookup tables
    /// below.
    /// </summary>
    private static string kProductID = "com.syvolor.game.gold";


    private void Awake()
    {
       

    }

    /// <summary>
    /// Only "succeed" triggers work, requesting the bill from the server; "fail" and any other text
    /// do nothing.
    /// </summary>
    public void Message(string message)
    {
        Utility.DebugLogWarning("[PAY] msg:" + message);

        if (message == "succeed")
        {
            NetSender.Instance.SendGetBill();
        }
        else if (message == "fail")
        {
            return;
        }
    }
    
    /// <summary>
    /// Forwards login success to the callback registered with AnySDKCallbackHolder; with none
    /// registered the message is dropped.
    /// </summary>
    public void onUserLoginSuccess(string  msg)
    {
        anysdk.ILoginCallbackInterface loginCallback = anysdk.AnySDKCallbackHolder.getLoginCallback();
        if (loginCallback != null)
        {
            loginCallback.onUserLoginSuccess(msg);
        }
    }
    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="id">
    /// kProductID + id
    /// </param>
    /// <returns>
    /// 总是返回false
    /// </returns>
    public bool Paying(int id)
    {
        // These PlayerPrefs values should be stored before paying; missing keys fall back to the
        // PlayerPrefs defaults.
        string passport = PlayerPrefs.GetString("passport");
        int serverid = PlayerPrefs.GetInt("serverid");
        string billingBaseUrl = PlayerPrefs.GetString("billingBaseUrl");
        string regionid = PlayerPrefs.GetString("regionid");
        // E.g. id 3 becomes the prefix followed by "3".
        payForProduct(kProductID + id.ToString(), billingBaseUrl, passport, serverid, regionid);
        return false;
    }

	/// <summary>
	/// Exact string match against the prefix plus 1 to 11; e.g. suffix 8 gives "98", and unknown
	/// IDs give "1". The prices for 1 to 7 match those in CollcetData_RechangeMoney.
	/// </summary>
	public static string priceFromProductID(string productID)
    {
		if ( string.Compare( productID, kProductID + "1" ) == 0 )
			return "6";
		if ( string.Compare( productID, kProductID + "2" ) == 0 )
			return "30";
		if ( string.Compare( productID, kProductID + "3" ) == 0 )
			return "68";
		if ( string.Compare( productID, kProductID + "4" ) == 0 )
			return "153";
		if ( string.Compare( productID, kProductID + "5" ) == 0 )
			return "278";
		if ( string.Compare( productID, kProductID + "6" ) == 0 )
			return "388";
		if ( string.Compare( productID, kProductID + "7" ) == 0 )
			return "648";
		if ( string.Compare( productID, kProductID + "8" ) == 0 )
			return "98";
		if ( string.Compare( productID, kProductID + "9" ) == 0 )
			return "998";
		if ( string.Compare( productID, kProductID + "10" ) == 0 )
            return "1998";
		if ( string.Compare( productID, kProductID + "11" ) == 0 )
			return "4998";

        return "1";
    }

    /// <summary>
    /// Covers the same ID set; unknown IDs give an empty string, so the product name holds only its
    /// fixed text.
    /// </summary>
    public static string goldCountFromProductID(string productID)
    {
        if (string.Compare(productID, kProductID + "1" ) == 0)
            return "60";
        if (string.Compare(productID, kProductID + "2" ) == 0)
            return "330";
        if (string.Compare(productID, kProductID + "3" ) == 0)
            return "800";
        if (string.Compare(productID, kProductID + "4" ) == 0)
            return "1800";
        if (string.Compare(productID, kProductID + "5" ) == 0)
            return "3500";
        if (string.Compare(productID, kProductID + "6" ) == 0)
            return "5000";
        if (string.Compare(productID, kProductID + "7" ) == 0)
            return "8600";
		if (string.Compare( productID, kProductID + "8" ) == 0)
			return "1200";
		if (string.Compare( productID, kProductID + "9" ) == 0)
			return "13500";
		if (string.Compare( productID, kProductID + "10" ) == 0)
			return "28000";
		if (string.Compare( productID, kProductID + "11" ) == 0)
			return "72500";
        return string.Empty;
    }

    
    /// <summary>
    /// 购买
    /// •product_id 购买物品ID 可为空，但建议传入
	/// •product_price 购买货币 可为空( 无效果? )
	/// •product_name 购买物品名称 可为空( 必传字段，为空时不显示其他参数？ )
	/// •server_id 游戏服的ID	( 必传字段 )
	/// •product_count 购买数量 可为空( 无效果? )
	/// •ext 扩展字段, 可为空( 无效果? )
	/// •role_id 玩家的角色ID	( 必传字段 )
	/// •role_name 玩家的角色名	( 必传字段 )
	/// •role_grade 玩家的角色等级	( 可为空，但必传，会有异常！ )
	/// •role_balance 玩家的角色余额	( 可为空( 无效果? ) )
    /// </summary>
    public void payForProduct(string productID,string billingBaseUrl,string passport,int serverid,string region)
    {
		Dictionary<string, string> productIDWithPrice = new Dictionary<string, string>();
		// Price and name both derive from productID, so an ID outside the tables yields price "1"
		// and an empty gold count.
		productIDWithPrice["Product_Price"]	= priceFromProductID(productID);	// 必须传入价格
        productIDWithPrice["Product_Id"]    = productID;
        productIDWithPrice["Product_Name"]  = "黄金" + goldCountFromProductID(productID);
        productIDWithPrice["Server_Id"]     = serverid.ToString();
        productIDWithPrice["Product_Count"] = "1";                                  // 数量
        productIDWithPrice["Role_Id"]       = passport;
        // Requires the main player to be loaded; name, level and balance all come from its main
        // properties.
        productIDWithPrice["Role_Name"]     = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_name;
        productIDWithPrice["Role_Grade"]    = string.Format("{0}",Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_level);
		// The balance is the sum of m_gold1 and m_gold2, cast to int.
		int play_gold = (int)(Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_gold1 + Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_gold2);
        productIDWithPrice["Role_Balance"]  = string.Format("{0}",play_gold);
        string device = SystemInfo.deviceUniqueIdentifier;
        // Region and device identifier are joined by a colon.
        productIDWithPrice["EXT"] = region + ":" + device;
        anysdk.AnySDKIAP.resetPayStatus();//每次支付前先重置
        anysdk.AnySDKIAP.payForProduct(productIDWithPrice);
    }
}
