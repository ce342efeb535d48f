/*
 * Links the game to a native Android SDK class through static Java calls and passes JSON messages
 * from it to the login callback held by anysdk. GetJavaPortalClass creates the AndroidJavaClass
 * once and reuses it for the login and payment calls. OnMessage decodes replies of type "login" or
 * "initsdk" and, when the subtype is "success", passes the value to the callback's matching
 * method. InitSDK makes no native call and reports success to the callback straight away.
 */
using UnityEngine;
using System.Collections;

public class SDKPortal
{
	private static AndroidJavaClass m_AndroidJavaClass = null;
	private static AndroidJavaClass GetJavaPortalClass()
	{
		// The Java class handle is created on first use and then kept for all later calls.
		if (m_AndroidJavaClass == null)
		{
			m_AndroidJavaClass = new AndroidJavaClass("com.syvolor.minisdk.CommonSDKPortal");
		}
		return m_AndroidJavaClass;
	}

	public static void InitSDK()
	{
        anysdk.ILoginCallbackInterface callBack = anysdk.AnySDKCallbackHolder.getLoginCallback();
        if (null != callBack)
        {
            callBack.onUserPluginXInitSuccess("success");
        }
		
	}

	public static void DoCommonSDKLogin()
	{
		AndroidJavaClass javaPortalClass = GetJavaPortalClass ();
		javaPortalClass.CallStatic ("DoCommonSDKLogin");
	}

	public static void PayForProduct(string productID, int price, string billingBaseUrl,string passport, int serverid,string region,string servername,string udid)
	{
		AndroidJavaClass javaPortalClass = GetJavaPortalClass ();
		// Numbers go across as strings, for example price 600 as "600", and the argument order has
		// to match the Java method's parameters.
		javaPortalClass.CallStatic ("PayForProduct", productID, price.ToString(), billingBaseUrl, passport, serverid.ToString(),region,servername,udid);
	}

    public static void OnMessage(string message)
    {
        // If decoding returns null, all three fields stay empty, no branch below matches and the
        // message is ignored.
        Hashtable tables = (Hashtable)MiniJSON.JsonDecode(message);
        string type = string.Empty;
        string subtype = string.Empty;
        string value = string.Empty;
        if (tables != null)
        {
            type = tables["type"].ToString();
            subtype = tables["subtype"].ToString();
            value = tables["value"].ToString();
        }

        // Any other type, or any subtype other than "success", is ignored.
        if (type.CompareTo("login") == 0)
        {
            if (subtype.CompareTo("success") == 0)
            {
                anysdk.ILoginCallbackInterface callBack = anysdk.AnySDKCallbackHolder.getLoginCallback();
                if (null != callBack)
                {
                    callBack.onUserLoginSuccess(value);
                }
            }
        }
        else if (type.CompareTo("initsdk") == 0)
        {
            if (subtype.CompareTo("success") == 0)
            {
                anysdk.ILoginCallbackInterface callBack = anysdk.AnySDKCallbackHolder.getLoginCallback();
                if (null != callBack)
                {
                    callBack.onUserPluginXInitSuccess(value);
                }
            }
        }
    }
}
