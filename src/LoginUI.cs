/*
 * Drives the login screen of a Unity client. On start it fetches and sorts the server list,
 * restores the last chosen server, and waits for both that list and the AnySDK user plugin before
 * asking the SDK to log the user in. The SDK's login callback builds a passport that the
 * enter-game button posts, with the chosen server ID, to the session endpoint. A successful
 * session reply opens the game socket through NetSender and sends the session ID. Coroutines share
 * the server fields, the loading panel and several PlayerPrefs keys, and show the loading panel
 * while they poll their requests every half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginUI : MonoBehaviour, anysdk.ILoginCallbackInterface {
    public static bool IsUsingAnySDK = true;
    public enum LoginType {
         LT_Auto,
         LT_Account
     };
     string sUserName = string.Empty;
     string sPassword = string.Empty;
     bool m_bCreate = false;
     /// <summary>
     /// Login progress read by other code: DoLogin sets 0 while its request is pending, 1 once a
     /// reply arrives, 2 after the game socket connects, and -1 on a network or connect failure.
     /// </summary>
     public int m_iLoginStep = 0;
     bool m_bLogin = true;
     string m_sErrorInfo = string.Empty;

    public string url = "127.0.0.1:8083";
    /// <summary>
    /// DoGetServiceList overwrites calrilioBaseUrl with the server's "loginBaseUrl", and
    /// DoFastLogin appends fast_LoginUrl to it by plain concatenation.
    /// </summary>
    [HideInInspector]
    public string calrilioBaseUrl = "http://203.0.113.10:8686";//DCT登陆
    
    [HideInInspector]
    public string calrilio_Loginurl = "login.php";//DCT登陆URL

    string fast_LoginUrl = "fastlogin.php";//快速登陆URL

    /// <summary>
    /// The whole decoded reply of the services request. Its "services" list is sorted in place, and
    /// every lookup below reads it, so it is null until DoGetServiceList succeeds.
    /// </summary>
    Hashtable servicesTable;
    int serviceid;
    ArrayList reacentLoginArray;
    public UILabel serviceBtnLabel;
    /// <summary>
    /// Zero means no server is chosen yet. Both start buttons refuse to proceed while it is 0, and
    /// setService ignores 0.
    /// </summary>
    private int lastServiceID = 0;
    private string lastServiceName;
    
    public UILabel nameLabel;

    public UIButton logoutBtn;
    public UIButton fasterGameBtn;
    public UIButton enterGameBtn;
    public UIButton loginBtn;

    private string lastLoginID;
    private string lastLoginPW;

    //------------------------多语言按钮----------------------
    public UILabel quickGameLabel;
    public UILabel enterGameLabel;
    public UILabel loginSiglLabel;
    public UILabel logoutLabel;
    //-------------------------------------------------------

    public GameObject m_cloud1;
    public GameObject m_cloud2;

    private GameObject m_FlowerAni;

    public bool m_bNeedSelectService = false;

    /// <summary>
    /// Set only by onUserLoginSuccess and cleared on account switch. It decides whether the
    /// enter-game button posts the stored passport or starts an SDK login.
    /// </summary>
    bool m_AnySDKLoginSucceeded = false;

    /// <summary>
    /// The two readiness flags gate DoAnySDKLogin. Each of the service-list path and the
    /// plugin-init callback sets its own flag and then logs in if both are true, so login waits for
    /// whichever of the two finishes last.
    /// </summary>
    bool m_getServiceListReady = false;
    bool m_AnySDKUserPluginXInitReady = false;

     void Awake() {
         Utility.DebugLog("LoginUI Awake()");

         // Restores saved credentials, defaulting to empty strings on first run.
         sUserName = PlayerPrefs.GetString("UserName", string.Empty);
         sPassword = PlayerPrefs.GetString("Password", string.Empty);
         

        gameObject.SetActiveRecursively(true);

        Utility.DebugLog("url:" + calrilioBaseUrl + calrilio_Loginurl);

        // Button captions come from the language table, so they follow the current language
        // instead of prefab text.
        quickGameLabel.text = Globals.Instance.LangManager.GetString(207);
        enterGameLabel.text = Globals.Instance.LangManager.GetString(210);
        loginSiglLabel.text = Globals.Instance.LangManager.GetString(208);
        logoutLabel.text = Globals.Instance.LangManager.GetString(209);

        // The SDK needs this callback registered before any login can be started.
        anysdk.AnySDKCallbackHolder.setLoginCallback(this);

        InitCommonSDK();
    }

	void Start () {
        Utility.DebugLog("LoginUI Start()");

        // Start move the background 
        if (m_cloud1 != null)
            iTween.MoveTo(m_cloud1, iTween.Hash("x", -640, "time", 20, "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));
        // The two clouds loop linearly over 20 seconds to x -640 and x 0, which scrolls the
        // background continuously.
        if (m_cloud2 != null)
            iTween.MoveTo(m_cloud2, iTween.Hash("x", 0, "time", 20, "islocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop));

        if (m_FlowerAni == null)
        {
            // If no scene object has that name, m_FlowerAni stays null.
            m_FlowerAni = GameObject.Find("UI_Login_Particle");
        }
        DoOnStart();
    }
    public void DoOnStart()
    {
        Utility.DebugLog("Get services list!", this);
        nameLabel.text = string.Empty;
        // The server list is requested asynchronously. The recent-login and button setup below run
        // at once, without waiting for it.
        StartCoroutine(DoGetServiceList());
        initReacentLoginArray();
        initLastLogin();
    }
	// Update is called once per frame
	void Update () {

	}

    #region   Service  服务器列表
    //获取服务器列表
    public Hashtable getServices()
    {
        return servicesTable;
    }

    //根据服务器ID获取服务器名称
    public string getServiceNameWithID(int aID) {
        // It goes through the global loginUI instance instead of this one, so it reads that
        // instance's table. It needs a successful DoGetServiceList first, or the table lookup
        // fails on null.
        Hashtable serversTable = Globals.Instance.GUIListener.loginUI.getServices();
        ArrayList serviceArray = (ArrayList)serversTable["services"];
        for (int i = 0; i < serviceArray.Count; i++)
        {
            Hashtable aService = (Hashtable)serviceArray[i];
            // Each entry's "id" is parsed from its string form, so a non-numeric id throws. The
            // scan returns the first match, or an empty string if none matches.
            int serviceID      = int.Parse(aService["id"].ToString());
            string serviceName = aService["name"].ToString();
            
            if (serviceID == aID)
                {
                    return serviceName;
                }
                
            }
        return string.Empty;
    }

    //根据服务器ID返回服务器状态
    public string getServiceStatusWithID(int aID)
    {
        Hashtable serversTable = Globals.Instance.GUIListener.loginUI.getServices();
        ArrayList serviceArray = (ArrayList)serversTable["services"];
        for (int i = 0; i < serviceArray.Count; i++)
        {
            Hashtable aService = (Hashtable)serviceArray[i];
            int serviceID = int.Parse(aService["id"].ToString());
            // Same linear scan as the name lookup, but it returns the raw "status" text, such as
            // "shutdown" as tested in initLastService.
            string serviceStatus = aService["status"].ToString();

            if (serviceID == aID)
            {
                return serviceStatus;
            }

        }
        return string.Empty;
    }

    public int getServicesStateFlagWithID(int aID)
    {
        Hashtable serversTable = Globals.Instance.GUIListener.loginUI.getServices();
        ArrayList serviceArray = (ArrayList)serversTable["services"];
        for (int i = 0; i < serviceArray.Count; i++)
        {
            Hashtable aService = (Hashtable)serviceArray[i];
            int serviceID = int.Parse(aService["id"].ToString());
            int stateFlag = int.Parse(aService["stateflag"].ToString());

            if (serviceID == aID)
            {
                return stateFlag;
            }

        }
        // An ID that is not in the list yields 2, not an error.
        return 2;
    }

    /// <summary>
    /// Sorts server entries in descending priority. Priority is the id plus 10000 when "stateflag"
    /// is 1, so flagged servers come first and newer ids lead within each group.
    /// </summary>
    class MySortCompare : IComparer
    {
        public int Compare(System.Object x, System.Object y)
        {

            Hashtable h1 = (Hashtable)x;
            Hashtable h2 = (Hashtable)y;
            int id1 = int.Parse(h1["id"].ToString());
            int flag1 = int.Parse(h1["stateflag"].ToString());
            int id2 = int.Parse(h2["id"].ToString());
            int flag2 =int.Parse(h2["stateflag"].ToString());
            int p1 = flag1==1 ? id1 + 10000 : id1;
            // Example: ids 3 (flag 0), 5 (flag 1) and 7 (flag 0) get priorities 3, 10005 and 7,
            // which sort as 5, 7, 3.
            int p2 = flag2==1 ? id2 + 10000 : id2;
            if (p1 < p2)
            {
                return 1;
            }
            else if (p1 > p2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
    IEnumerator DoGetServiceList()
    {
        showPanelLoading();

        string getServicesUrl = string.Format("http://{0}/services", url);
        // Reads the region ID from a bundled "regionid" JSON text asset, saves it in PlayerPrefs,
        // and sends it with a fixed version field.
        TextAsset region = Resources.Load("regionid", typeof(TextAsset)) as TextAsset;
        Hashtable regionTable = (Hashtable)MiniJSON.JsonDecode(region.text);
        string regionid = regionTable["regionid"].ToString();
        PlayerPrefs.SetString("regionid", regionid);
        WWWForm wf = new WWWForm();
        wf.AddField("regionid", regionid);
        wf.AddField("version", "0.8");
        Utility.DebugLogWarning("regionid:" + regionid);
        Utility.DebugLog("Get serives error: " + getServicesUrl, this);
        WWW www = new WWW(getServicesUrl, wf);
        // WWW is polled every 0.5 seconds instead of yielded directly, so completion is noticed up
        // to half a second late.
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (www.error != null)
        {
            Utility.DebugLog("Get serives error: " + www.error, this);
            showOffPanelLoading();
            Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.LoginNetError, null);
            // The tip's return button restarts this coroutine, so the user can retry without
            // leaving the screen.
            Globals.Instance.GUIListener.tipsUI.m_OnReturnClick =
                delegate()
                {
                    StartCoroutine(DoGetServiceList());
                };
        }
        else
        {
            Utility.DebugLog("Get serives result: " + www.text, this);
            string retData = www.text;
            Hashtable t = (Hashtable)MiniJSON.JsonDecode(retData);
            int result = int.Parse(t["result"].ToString());
            if (result == 0)
            {
                // The reply is decoded a second time. Sorting and storage use this copy, while t
                // is still read below for the URLs.
                servicesTable = (Hashtable)MiniJSON.JsonDecode(retData);
                ArrayList services = (ArrayList)servicesTable["services"];
                string  billingBaseUrl = t["billingBaseUrl"].ToString();
                PlayerPrefs.SetString("billingBaseUrl", billingBaseUrl);
                calrilioBaseUrl = t["loginBaseUrl"].ToString();
                MySortCompare sc = new MySortCompare();
                // ArrayList.Sort reorders the list held inside servicesTable, so every later
                // lookup and serviceArray[0] see the sorted order.
                services.Sort(sc);
                string json = MiniJSON.JsonEncode(servicesTable);
                Utility.DebugLog("Get serives sort result: " + json, this);
                // initLastService must run after the sort, because its defaults pick entries by
                // position.
                initLastService();

                setService(lastServiceID, lastServiceName);
                showOffPanelLoading();

                
                m_getServiceListReady = true;
                // The plugin may have finished initialising before its callback was handled, so
                // the flag is set here by polling too and Umeng is started on this path.
                if (!m_AnySDKUserPluginXInitReady && anysdk.AnySDKUser.isPluginXSystemInitSucceeded())
                {
                    m_AnySDKUserPluginXInitReady = true;
                    this.startUmengForAnySDK();
                }
                if (m_getServiceListReady && m_AnySDKUserPluginXInitReady)
                {
                    DoAnySDKLogin();
                }
            
            }
            else if (result == -1)
            {
                Utility.DebugLog("Get serives result = -1: ", this);
                showOffPanelLoading();

                Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.LoginNetError, null);
                Globals.Instance.GUIListener.tipsUI.m_OnReturnClick =
                    delegate()
                    {
                        StartCoroutine(DoGetServiceList());
                    };
            }
        }
    }

    /// <summary>
    /// Callback for the end of user plugin init. It marks the plugin ready, logs in if the server
    /// list is already in, and always starts Umeng.
    /// </summary>
    public void onUserPluginXInitSuccess(string msg)
    {
        this.m_AnySDKUserPluginXInitReady = true;
        if (m_getServiceListReady && m_AnySDKUserPluginXInitReady)
        {
            DoAnySDKLogin();
        }
        this.startUmengForAnySDK();
     }

    public void startUmengForAnySDK()
    {
        // The AnySDK channel ID is kept globally and passed to Umeng analytics as its channel.
        string channel = anysdk.AnySDK.getChannelId();
        Globals.Instance.channelID = channel;
        Umeng.Analytics.StartWithAppKeyAndChannelId(Globals.umengAppKey, channel);
    }

    public void DoAnySDKLogin()
    {
        // The result arrives later through onUserLoginSuccess or one of the other login callbacks.
        anysdk.AnySDKUser.login();
    }

    public void DoAnySDKLogout()
    {
        // Each SDK helper checks isSupportFunction first, so on a channel without that function
        // the call does nothing.
        if (anysdk.AnySDKUser.isSupportFunction("logout"))
        {
            anysdk.AnySDKUser.callFunction("logout");
        }
    }

    public static void showToolBarSimple()
    {
        showToolBar(anysdk.AnySDKToolBarPlaceEnum.kToolBarMidLeft);
    }

    /// <summary>
    /// Returns true only when the channel supplies its own exit function and it was called, so the
    /// caller can fall back to its own exit handling otherwise.
    /// </summary>
    public static bool exitAnySDK()
    {
        if (anysdk.AnySDKUser.isSupportFunction("exit"))
        {
            anysdk.AnySDKUser.callFunction("exit");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports the logged-in role to the SDK. Zone ID and name come from the "serverid" and
    /// "LastServiceName" PlayerPrefs keys, which DoLogin and setService write.
    /// </summary>
    public static void submitLoginGameRole(PlayerPropertyMain pm)
    {
        if (anysdk.AnySDKUser.isSupportFunction("submitLoginGameRole"))
        {
            Dictionary<string, string> roleInfo = new Dictionary<string, string>();
            roleInfo["roleId"] = pm.m_id.ToString();
            roleInfo["roleName"] = pm.m_name;
            roleInfo["roleLevel"] = pm.m_level.ToString();
            int serviceid = PlayerPrefs.GetInt("serverid");
            roleInfo["zoneId"] = serviceid.ToString();
            roleInfo["zoneName"] = PlayerPrefs.GetString("LastServiceName");
            roleInfo["dataType"] = "1";
            roleInfo["ext"] = "login";
            anysdk.AnySDKUser.callFunction("submitLoginGameRole", roleInfo);
        }
        
    }

    public static void realNameRegister()
    {
        if (anysdk.AnySDKUser.isSupportFunction("realNameRegister"))
        {
            anysdk.AnySDKUser.callFunction("realNameRegister");
        }
    }

    public static void antiAddictionQuery()
    {
        if (anysdk.AnySDKUser.isSupportFunction("antiAddictionQuery"))
        {
            anysdk.AnySDKUser.callFunction("antiAddictionQuery");
        }
    }

    public static void showToolBar(anysdk.AnySDKToolBarPlaceEnum align)
    {
        if (anysdk.AnySDKUser.isSupportFunction("showToolBar"))
        {
            // The toolbar position goes into the argument list as the enum's integer value.
            ArrayList list = new ArrayList();
            list.Add((int)align);
            anysdk.AnySDKUser.callFunction("showToolBar", list);
        }
    }

    public static void hideToolBar()
    {
        if (anysdk.AnySDKUser.isSupportFunction("hideToolBar"))
        {
            anysdk.AnySDKUser.callFunction("hideToolBar");
        }
    }

    #endregion
    //--------快速游戏 -------

    void onQuickStarBtnClick()
    {
        // Without a chosen server, a warning tip is shown and moved to z -20 so it draws in front
        // of the login panel.
        if (lastServiceID == 0)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.WarningSelectService, null);
            Vector3 pos
            = Globals.Instance.GUIListener.tipsUI.transform.localPosition;
            Globals.Instance.GUIListener.tipsUI.transform.localPosition
                = new Vector3(pos.x, pos.y, -20);
        }
        else
        {
            showPanelLoading();

            StartCoroutine(DoFastLogin());
        }
    }


    //------服务器选择-----------
    void onShowServicesListBtnClick()
    {
        // The selection prefab is instantiated under the "Anchor" object at z -20.
        GameObject serviceChoiceUI = (GameObject)Instantiate(Resources.Load("GUI/ServiceSelectUI"));
        serviceChoiceUI.name = "ServiceChoiceUI";
        serviceChoiceUI.transform.parent = GameObject.Find("Anchor").transform;
        serviceChoiceUI.transform.localPosition = new Vector3(0, 0, -20);
    }

    //------登录按钮 -------------

    void onLoginBtnClick()
    {
        if (lastServiceID == 0)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.WarningSelectService, null);
            Vector3 pos
                = Globals.Instance.GUIListener.tipsUI.transform.localPosition;
            Globals.Instance.GUIListener.tipsUI.transform.localPosition
                = new Vector3(pos.x, pos.y, -20);
        }
        else
        {
        }
    }

    #region 多SDK

    /// <summary>
    /// The multi-SDK hooks below are empty, and getPassportPrefix4Channel returns the channel
    /// unchanged.
    /// </summary>
    public static void InitCommonSDK()
    {
    }

    public void DoCommonSDKLogin()
    {
    }

    public string getPassportPrefix4Channel(string channel)
    {
        return channel;
    }

    /// <summary>
    /// Runs on a successful SDK login. It builds a passport from the channel and uid and stores it
    /// for onEnterGameBtnClick. An empty or undecodable message leaves the login flag false.
    /// </summary>
    public void onUserLoginSuccess(string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            Hashtable map = (Hashtable)MiniJSON.JsonDecode(msg);
            if (map != null)
            {
                this.m_AnySDKLoginSucceeded = true;

                //得到uid
                string uid = map["uid"].ToString();
                string channel = map["channel"].ToString();
                string prefix = getPassportPrefix4Channel(channel);
                // Passports are kept to 32 characters by falling back to the bare uid. Example: a
                // 6-character channel and a 30-character uid give 6+1+30 = 37, which is over 32,
                // so the passport becomes the uid.
                string passport = prefix + "_" + uid;
                if (passport.Length > 32 && uid != null && uid.Length <= 32)
                {
                    passport = uid;
                }
                PlayerPrefs.SetString("ANYSDK_channel", channel);
                PlayerPrefs.SetString("ANYSDK_passport", passport);
            }
        }
    }

    public void onUserLoginNetworkError(string msg)
    {
    }

    public void onUserLoginNoNeed(string msg)
    {
    }

    public void onUserLoginFailed(string msg)
    {
        Debug.Log("onUserLoginFailed:" + msg);
    }

    /// <summary>
    /// An account switch clears the SDK login flag and returns to the login UI, so the next
    /// enter-game click starts a fresh SDK login.
    /// </summary>
    public void onUserAccountSwitchSuccess(string msg)
    {
        Debug.Log("onUserAccountSwitchSuccess:" + msg);
        this.m_AnySDKLoginSucceeded = false;
        Globals.Instance.backToLoginUI();
    }

    public void logOffAnySDKUser()
    {
        if (anysdk.AnySDKUser.isSupportFunction("logout"))
        {
            anysdk.AnySDKUser.callFunction("logout");
        }else
        {
            
        }
        
    }


    #endregion

    #region 最近登录相关

    IEnumerator DoFastLogin()
    {
        // The device ID is the only identity sent. With status 0 the account's userid becomes the
        // passport, and the account is not added to the recent-login list.
        string uuid = SystemInfo.deviceUniqueIdentifier;
        Utility.DebugLogWarning("DoFastLogin android  uuid:" + uuid);

        Utility.DebugLog("DoFastLogin", this);

        WWWForm wf = new WWWForm();
        wf.AddField("key", "YOUR_LOGIN_KEY");
        wf.AddField("deviceid", uuid);
        WWW www = new WWW(calrilioBaseUrl + fast_LoginUrl, wf);
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (www.error != null)
        {
            Utility.DebugLog("fast login error: " + www.error, this);
            
            showOffPanelLoading();
        }
        else
        {
            Utility.DebugLog("fast login result: " + www.text, this);
            string retData = www.text;
            Hashtable t = (Hashtable)MiniJSON.JsonDecode(retData);
            // The login service reports "status", while the game server endpoints report "result".
            int result = int.Parse(t["status"].ToString());
            if (result == 0)
            {
                Hashtable userTable = (Hashtable)t["user"];
                string userid = userTable["userid"].ToString();
                string username = userTable["username"].ToString();

                Utility.DebugLog("userid : " + userid, this);
                
                StartCoroutine(DoLogin(string.Format("http://{0}/session/get", url), userid, false, null, null));
            }
            else if (result == -1)
            {
                Utility.DebugLog("fast login result = -1: ", this);
                showOffPanelLoading();
            }
        }
    }
    
    /// <summary>
    /// Posts the passport and chosen server ID to the session endpoint. The parameter url hides the
    /// field of the same name, which is why callers pass the full endpoint. With result 0 it
    /// reconnects NetSender to the returned game server and sends the session ID.
    /// </summary>
    public IEnumerator DoLogin(string url, string name, bool add2ReacentLogin, string  reacentLoginName, string  reacentLoginPw)
    {
        
        Utility.DebugLog("DoLogin serviceid " + lastServiceID
            + " url:" + url + " name:" + name
            + " add2ReacentLogin:" + add2ReacentLogin
            + "  reacentloginname:" + reacentLoginName, this);


        // The server is taken from lastServiceID at call time, not passed in, so a server must be
        // chosen before this starts.
        serviceid = lastServiceID;
        WWWForm wf = new WWWForm();
        wf.AddField("passport", name);
        wf.AddField("serverid", serviceid);
        wf.AddField("auth", 0);
        WWW www = new WWW(url, wf);
        m_iLoginStep = 0;
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (www.error != null)
        {
            Utility.DebugLog("Login error: " + www.error, this);
            
            showOffPanelLoading();

            m_iLoginStep = -1;
           
            
        }
        else
        {
            Utility.DebugLog("Login result: " + www.text, this);
            string retData = www.text;
            m_iLoginStep = 1;
            Hashtable t = (Hashtable)MiniJSON.JsonDecode(retData);
            int result = int.Parse(t["result"].ToString());
            if (result == 0)
            {
                string ip = (string)t["serverip"];
                Utility.DebugLog("ip:" + ip, this);
                int port = int.Parse(t["serverport"].ToString());
                Utility.DebugLog("port:" + port.ToString(), this);
                string sessionID = (string)t["sessionid"];

                long expireTime = long.Parse(t["expiretime"].ToString());
                Utility.DebugLogWarning("######## expiretime:" + expireTime, this);

                // Any existing connection is closed first, so a retry or relogin does not leave an
                // old socket open.
                NetSender.Instance.Close();
                if (NetSender.Instance.Connect(ip, port))
                {
                    m_iLoginStep = 2;

                    // Reconnect info (ip, port, session, expiry) is stored on the main player, so
                    // a later reconnect can reuse the session.
                    SetMainPlayerSessionID(ip, port, sessionID, expireTime);


                    Utility.DebugLog("Send Session", this);

                    NetSender.Instance.SendCheckSessionID(sessionID);
                    Utility.DebugLog("set string passport:" + name, this);
                    PlayerPrefs.SetString("passport", name);
                    PlayerPrefs.SetInt("serverid", serviceid);
                    if (add2ReacentLogin)
                    {
                        addReacentLogin(reacentLoginName, reacentLoginPw);
                    }

                    // These keys are written even on the fast and SDK paths, where both values are
                    // null.
                    PlayerPrefs.SetString("LastLoginID", reacentLoginName);
                    PlayerPrefs.SetString("LastLoginPW", reacentLoginPw);
                    Utility.DebugLog("save to playerprefs " + reacentLoginName, this);

                    showToolBarSimple();


                }
                else
                {
                    Utility.DebugLogWarning("NetSender.Instance.Connect fail", this);
                    showOffPanelLoading();
                    Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.LoginNetError, null);
                    m_iLoginStep = -1;
                }



            }
            else if (result == -1)
            {
                showOffPanelLoading();
                // Result -1 shows the reconnect UI and a popup message from the language table
                // instead of the network-error tip.
                Globals.Instance.GUIListener.OnReconnectUIShow(false);
                Globals.Instance.PopupNumberManager.AddElement(ElementProperty.ElePos.EP_Middle, Globals.Instance.LangManager.GetString(132));
            }
           
        }
        

    }



    /// <summary>
    /// Needs the main player actor to exist already. Otherwise GetMainPlayer's result is
    /// dereferenced directly.
    /// </summary>
    private void SetMainPlayerSessionID(string ip, int port, string sessionID, long expireTime)
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        mainPlayer.m_property.m_mainPro.SetReconnectInfo(ip, port, sessionID, expireTime);
    }

    //------------------------- 处理经常登陆相关数据 ---------------------------//

    // 添加登陆数据
    public void addReacentLogin(string id, string passward)
    {
        // Duplicate IDs are ignored: an existing entry keeps its old password, and nothing is
        // saved again.
        for (int i = 0; i < reacentLoginArray.Count; i++)
        {
            Hashtable oneReLogin = (Hashtable)reacentLoginArray[i];
            string reloginID = oneReLogin["ID"].ToString();
            string reloginPassward = oneReLogin["Password"].ToString();
            if (reloginID == id)
            {
                return;
            }
        }

        Hashtable newReLogin = new Hashtable();
        newReLogin.Add("ID", id);
        newReLogin.Add("Password", passward);
        reacentLoginArray.Add(newReLogin);

        // The whole list is stored as one JSON string under "ReacentLoginArray", the same key
        // initReacentLoginArray reads back.
        string str = MiniJSON.JsonEncode(reacentLoginArray);
        PlayerPrefs.SetString("ReacentLoginArray", str);
    }

    //获取最近登录数组
    public ArrayList getReacentLoginArray()
    {
        return reacentLoginArray;
    }

    //删除
    public void deleteReacentLogin(string id)
    {
        // If several entries share the ID, index ends on the last one, and only that entry is
        // removed.
        int index = -1;
        for (int i = 0; i < reacentLoginArray.Count; i++)
        {
            Hashtable oneReLogin = (Hashtable)reacentLoginArray[i];
            string reloginID = oneReLogin["ID"].ToString();
            string reloginPassward = oneReLogin["Password"].ToString();
            if (reloginID == id)
            {
                index = i;
            }
        }

        if (index != -1)
        {
            reacentLoginArray.RemoveAt(index);
            string str = MiniJSON.JsonEncode(reacentLoginArray);
            PlayerPrefs.SetString("ReacentLoginArray", str);
        }
    }

    //初始化最近登录数据
    private void initReacentLoginArray()
    {
        string strRecentLoginArray = PlayerPrefs.GetString("ReacentLoginArray");
        Utility.DebugLog("initReacentLoginArray:" + strRecentLoginArray, this);
        // An empty stored string means first run, so a new empty list is used instead of decoding.
        if (strRecentLoginArray != string.Empty)
        {
            reacentLoginArray = (ArrayList)MiniJSON.JsonDecode(strRecentLoginArray);
            Utility.DebugLog("read reacentLoginArray:", this);
        }
        else
        {
            reacentLoginArray = new ArrayList();
            Utility.DebugLog("new reacentLoginArray:", this);
        }
    }
    #endregion

    #region 等待Loading面板
    public void showPanelLoading()
    {
        // Each call adds another panel named "panelLoading" under the "LoginUI" object, at z -30
        // so it covers the screen.
        GameObject loadingPanel = (GameObject)Instantiate(Resources.Load("GUI/Panel-Loading"));
        loadingPanel.name = "panelLoading";
        loadingPanel.transform.parent = GameObject.Find("LoginUI").transform;
        loadingPanel.transform.localPosition = new Vector3(0, 0, -30);
    }


    public void showOffPanelLoading()
    {
       // GameObject.Find returns a single match, so each call removes one panel. Every
       // showPanelLoading therefore needs its own matching call.
       GameObject loadingPanel = GameObject.Find("panelLoading");
        if (loadingPanel != null)
        {
            Destroy(loadingPanel);
        }
    }
    #endregion

    #region 服务器选择状态
    public void setService(int serviceID, string serviceName)
    {
        // ID 0 only shows the prompt text and leaves the saved server untouched. The bracketed hex
        // codes are NGUI color tags.
        if (serviceID == 0)
        {
            serviceBtnLabel.text = "[fff000]" + Globals.Instance.LangManager.GetString(222) + "   [ffffff]"
                + Globals.Instance.LangManager.GetString(223);
        }
        else
        {
            // The field serviceid and PlayerPrefs are updated with the server, so DoLogin and
            // submitLoginGameRole see it.
            lastServiceID = serviceID;
            lastServiceName = serviceName;
            serviceid = serviceID;
            serviceBtnLabel.text = "[fff000]" + serviceName
                + "   [ffffff]" + Globals.Instance.LangManager.GetString(223);
            
            PlayerPrefs.SetString("LastServiceID", lastServiceID.ToString());
            PlayerPrefs.SetString("LastServiceName", lastServiceName);
            Utility.DebugLog(" LastServiceID:" + lastServiceID);
        }
    }

    private void initLastService()
    {
        string lastServiceIDStr = PlayerPrefs.GetString("LastServiceID");
        // With no saved server, the first entry in sorted order whose status is not "shutdown" is
        // chosen. If all are shut down, the loop leaves the last entry chosen. If the list is
        // empty, nothing is set and lastServiceID stays 0.
        if (lastServiceIDStr == string.Empty)
        {
            Hashtable serversTable = Globals.Instance.GUIListener.loginUI.getServices();
            ArrayList serviceArray = (ArrayList)serversTable["services"];

            Hashtable chosenTable = null;
            for (int i = 0; i < serviceArray.Count; ++i)
            {
                chosenTable = (Hashtable)serviceArray[i];
                string status = chosenTable["status"].ToString();
                if (status != "shutdown")
                {
                    break;
                }
            }
            if (chosenTable != null)
            {
                lastServiceID = int.Parse(chosenTable["id"].ToString());
                lastServiceName = chosenTable["name"].ToString();
                PlayerPrefs.SetString("LastServiceID", lastServiceID.ToString());
                PlayerPrefs.SetString("LastServiceName", lastServiceName);
                Utility.DebugLog("create LastServiceID:" + lastServiceID + " LastServiceName:" + lastServiceName, this);
            }
        }
        else
        {
            lastServiceID = int.Parse(lastServiceIDStr);

            Hashtable serversTable = Globals.Instance.GUIListener.loginUI.getServices();
            ArrayList serviceArray = (ArrayList)serversTable["services"];

            // The first sorted entry is the fallback when the saved ID is no longer in the list.
            string lastestServerName = ((Hashtable)serviceArray[0])["name"].ToString();
            int lastestServerID = int.Parse(((Hashtable)serviceArray[0])["id"].ToString());
            foreach (Hashtable tableTmp in serviceArray)
            {
                int nextServerID = int.Parse(tableTmp["id"].ToString());
                if (nextServerID == lastServiceID)
                {
                    lastServiceName = tableTmp["name"].ToString();
                    PlayerPrefs.SetString("LastServiceName", lastServiceName);
                }
            }
            // lastServiceName is still null only if no entry matched the saved ID and no name was
            // set earlier. In that case both ID and name switch to the first sorted server.
            if (lastServiceName == null)
            {
                lastServiceName = lastestServerName;
                lastServiceID = lastestServerID;
            }
            Utility.DebugLog("read LastServiceID:" + lastServiceID + " LastServiceName:" + lastServiceName, this);
        }


    }




    #endregion
    #region panelLogin

    public void loginSuccessRemovePanelLogin()
    {
        GameObject panelLogin = GameObject.Find("PanelLogin");
        if (panelLogin != null)
        {
            Destroy(panelLogin);
        }
    }

    //登录面板初始状态
    public void initLastLogin()
    {
        // The fast-game, login and logout buttons start hidden. Only enter-game and server
        // selection stay visible.
        fasterGameBtn.gameObject.SetActiveRecursively(false);
        loginBtn.gameObject.SetActiveRecursively(false);
        logoutBtn.gameObject.SetActiveRecursively(false);
    }



    public void onEnterGameBtnClick()
    {
        // With an SDK passport already stored from onUserLoginSuccess, it goes straight to the
        // session request. Otherwise it starts the SDK login, and the user presses enter again
        // after it succeeds.
        if (m_AnySDKLoginSucceeded)
        {
            showPanelLoading();
            string serverPassport = PlayerPrefs.GetString("ANYSDK_passport");
            StartCoroutine(DoLogin(string.Format("http://{0}/session/get", url), serverPassport, false, null, null));
        }
        else
        {
            DoAnySDKLogin();
        }
    }

    //点击登出
    public void onLogoutClick()
    {
        // The buttons are swapped back to the logged-out layout before the SDK logout is
        // requested.
        nameLabel.gameObject.SetActiveRecursively(false);
        logoutBtn.gameObject.SetActiveRecursively(false);
        enterGameBtn.gameObject.SetActiveRecursively(true);

        fasterGameBtn.gameObject.SetActiveRecursively(false);

        DoAnySDKLogout();
    }

    /// <summary>
    /// Account login against calrilioBaseUrl. With status 0 the returned userid becomes the
    /// passport, and the credentials may be saved as a recent login. this.url is used because the
    /// url parameter holds the login endpoint.
    /// </summary>
    public IEnumerator DoCalrilioLogin(string url, string name, string password, bool add2ReacentLogin)
    {
        Utility.DebugLog("DoCalrilioLogin url:" + url + " name:" + name, this);
        WWWForm wf = new WWWForm();
        wf.AddField("key", "YOUR_LOGIN_KEY");
        wf.AddField("username", name);
        wf.AddField("password", password);
        WWW www = new WWW(url, wf);
        while (!www.isDone)
        {
            yield return new WaitForSeconds(0.5f);
        }
        if (www.error != null)
        {
            Utility.DebugLog("dctlogin error: " + www.error, this);
            showOffPanelLoading();
            Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.LoginNetError, null);
        }
        else
        {
            Utility.DebugLog("dctlogin result: " + www.text, this);
            string retData = www.text;
            Hashtable t = (Hashtable)MiniJSON.JsonDecode(retData);
            int result = int.Parse(t["status"].ToString());
            if (result == 0)
            {
                Hashtable userTable = (Hashtable)t["user"];
                string userid = userTable["userid"].ToString();
                StartCoroutine(DoLogin(string.Format("http://{0}/session/get", this.url), userid, add2ReacentLogin, name, password));
            }
            else if (result == -1)
            {
                Utility.DebugLog("error  dctlogin result = -1: ", this);
                showOffPanelLoading();
            }
            else if (result == -2)
            {
                // Status -2 shows the login-error tip and hides the loading panel.
                Globals.Instance.GUIListener.OnMyTipsUIShow(TipsUI.TipType.LoginError, null);

                showOffPanelLoading();

                Utility.DebugLog("demouser dctlogin result = -1: ", this);
                string userid = string.Empty;
                if (name == "demouser")
                {
                    userid = name;
                    StartCoroutine(DoLogin(string.Format("http://{0}/session/get", this.url), userid, add2ReacentLogin, name, password));
                }
            }
        }

    }

    #endregion
    public void SetErrorInfo(string sInfo)
    {
        m_sErrorInfo = sInfo;
    }
    /// <summary>
    /// Marks the screen as being in character creation and re-enables this component.
    /// </summary>
    public void CreateChar()
    {
        m_bLogin = false;
        m_bCreate = true;
        enabled = true;
    }
}
