using System;
using UnityEngine;
using ProjectM.Network;
using ProjectM.NetworkAPI;

/// <summary>
/// The manager singleton of the start scene. It holds every manager, pumps the server messages
/// each frame and keeps the connection state: ServerIsConnect is 0 before the game is entered,
/// 2 in game and 1 after the connection was lost in game.
/// </summary>
public class Globals : MonoBehaviour
{
	public static Globals Instance;
	public static string umengAppKey = "YOUR_UMENG_APP_KEY";

	// Seconds of real time a reply may take before the weak-signal tip shows.
	public const float WeakSignalSeconds = 5f;

	public GUIListener GUIListener;
	public BundleManager BundleManager;
	public LangManager LangManager;
	public PlayerManager PlayerManager;
	public CardManager CardManager;
	public ItemManager ItemManager;
	public OtherDataManager OtherDataManager;
	public EquipManager EquipManager;
	public EquipStrengthManager EquipStrengthManager;
	public CardExpManager CardExpManager;
	public ActiveManager ActiveManager;
	public HelpManager HelpManager;
	public LevelManager LevelManager;
	public PVPManager PVPManager;
	public StageManager StageManager;
	public TalkMsgManager TalkMsgManager;
	public ShareManager ShareManager;
	public IconManager IconManager;
	public CreateCardHelper CreateCardHelper;
	public SoundManager SoundManager;
	public AutoBattleManager AutoBattleManager;
	public DataAnalysisManager DataAnalysisManager;
	public PaymentManager PaymentManager;
	public PopupNumberManager PopupNumberManager;
	public BattleManager BattleManager;

	public string channelID = string.Empty;
	public string platform = "standalone";
	public int ServerIsConnect = 0;

	private bool m_bWaitReply = false;
	private bool m_bWeakTipShown = false;
	private System.Diagnostics.Stopwatch m_WaitWatch = new System.Diagnostics.Stopwatch();
	private Func<bool> m_Waiter;

	public float WidthScale
	{
		get
		{
			if (Screen.height <= 0 || Screen.width <= 0)
			{
				return 1.0f;
			}
			return ((float)Screen.width / Screen.height) / (960f / 640f);
		}
	}

	void Awake()
	{
		Instance = this;
		// Tables load through Globals.Instance.BundleManager, so it comes first.
		BundleManager = new BundleManager();
		LangManager = new LangManager();

		SoundManager = AddManager<SoundManager>();
		AutoBattleManager = AddManager<AutoBattleManager>();
		IconManager = AddManager<IconManager>();
		CreateCardHelper = AddManager<CreateCardHelper>();
		DataAnalysisManager = AddManager<DataAnalysisManager>();
		PaymentManager = AddManager<PaymentManager>();
		PopupNumberManager = AddManager<PopupNumberManager>();
		BattleManager = AddManager<BattleManager>();

		LevelManager = new LevelManager();
		PVPManager = new PVPManager();
		StageManager = new StageManager();
		ItemManager = new ItemManager();
		CardManager = new CardManager();
		OtherDataManager = new OtherDataManager();
		EquipManager = new EquipManager();
		EquipStrengthManager = new EquipStrengthManager();
		CardExpManager = new CardExpManager();
		ActiveManager = new ActiveManager();
		HelpManager = new HelpManager();
		TalkMsgManager = new TalkMsgManager();
		ShareManager = new ShareManager();
		PlayerManager = new PlayerManager();
		PlayerManager.GetMainPlayer();

		// The frame loop waits real time, not game time, while a reply is on its way.
		m_Waiter = delegate() { return m_bWaitReply && Client.Instance.Connected && !Client.Instance.HasMessage; };
		EngineLoop.Waiters.Add(m_Waiter);
		Utility.DebugLog("Globals Awake", this);
	}

	void OnDestroy()
	{
		EngineLoop.Waiters.Remove(m_Waiter);
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void Update()
	{
		ToServer.handleProtoMessages();
		CheckWaitReply();
	}

	T AddManager<T>() where T : Component
	{
		T comp = gameObject.GetComponent<T>();
		if (comp == null)
		{
			comp = gameObject.AddComponent<T>();
		}
		return comp;
	}

	#region Server state

	/// <summary>
	/// False while a reply is pending (the caller drops its send); otherwise marks a reply as
	/// pending and returns true.
	/// </summary>
	public bool WaitFromServer()
	{
		if (m_bWaitReply)
		{
			Utility.DebugLogWarning("WaitFromServer: a reply is still pending, request dropped");
			return false;
		}
		m_bWaitReply = true;
		m_WaitWatch.Reset();
		m_WaitWatch.Start();
		return true;
	}

	public void MsgFromServer()
	{
		m_bWaitReply = false;
		m_WaitWatch.Reset();
		if (m_bWeakTipShown)
		{
			m_bWeakTipShown = false;
			GUIListener.OnReconnectUIShow(false);
		}
	}

	public bool IsWaitingReply()
	{
		return m_bWaitReply;
	}

	void CheckWaitReply()
	{
		if (!m_bWaitReply)
		{
			return;
		}
		if (!Client.Instance.Connected)
		{
			// No reply can come over a closed socket.
			m_bWaitReply = false;
			return;
		}
		float waited = (float)m_WaitWatch.Elapsed.TotalSeconds;
		if (waited > WeakSignalSeconds && !m_bWeakTipShown && GUIListener != null)
		{
			m_bWeakTipShown = true;
			GUIListener.OnReconnectUIShow(true);
			if (GUIListener.reconnectUI != null)
			{
				GUIListener.reconnectUI.ShowSignalWeakTip();
			}
		}
	}

	/// <summary>
	/// True when the socket is up. When it is gone after the game was entered, the saved session
	/// is used to connect and log in again, and false is returned so the caller drops its send.
	/// </summary>
	public bool CheckServerConnect()
	{
		if (Client.Instance.Connected)
		{
			return true;
		}
		if (ServerIsConnect == 0)
		{
			// Not in game yet: the login screen makes its own connection.
			GUIListener.OnReconnectUIShow(false);
			return false;
		}
		ReconnectInfo info = PlayerManager.GetMainPlayer().m_property.m_mainPro.m_ReconnectInfo;
		if (string.IsNullOrEmpty(info.m_ServerIp))
		{
			ServerDisconnect();
			return false;
		}
		Utility.DebugLog("Reconnect to " + info.m_ServerIp + ":" + info.m_Port);
		m_bWaitReply = false;
		ServerIsConnect = 1;
		if (NetSender.Instance.Connect(info.m_ServerIp, info.m_Port))
		{
			NetSender.Instance.SendCheckSessionID(info.m_SessionID);
		}
		else
		{
			ServerDisconnect();
		}
		return false;
	}

	public void ServerDisconnect()
	{
		Utility.DebugLog("Globals.ServerDisconnect");
		m_bWaitReply = false;
		m_bWeakTipShown = false;
		if (ServerIsConnect == 2)
		{
			ServerIsConnect = 1;
		}
		GUIListener.OnReconnectUIShow(true);
		if (GUIListener.reconnectUI != null)
		{
			GUIListener.reconnectUI.ServerDisconnect();
		}
	}

	#endregion

	public void LoadIconManager()
	{
		if (IconManager == null)
		{
			IconManager = AddManager<IconManager>();
		}
		Utility.DebugLog("LoadIconManager");
	}

	/// <summary>
	/// Seconds as "hh:mm:ss", e.g. 3725 gives "01:02:05".
	/// </summary>
	public string FormatTime(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	/// <summary>
	/// Makes the login screen under "Anchor" and hands it to GUIListener.
	/// </summary>
	public LoginUI CreateLoginUI()
	{
		GameObject go = Instantiate(Resources.Load("GUI/LoginUI")) as GameObject;
		go.name = "LoginUI";
		go.transform.parent = GameObject.Find("Anchor").transform;
		go.transform.localPosition = Vector3.zero;
		GUIListener.loginUI = go.GetComponent<LoginUI>();
		// The saved-account panel the login scene held; LoginUI removes it by name once in game.
		GameObject panel = Instantiate(Resources.Load("GUI/Login/PanelReacentLogin")) as GameObject;
		panel.name = "PanelLogin";
		panel.transform.parent = go.transform.parent;
		return GUIListener.loginUI;
	}

	/// <summary>
	/// Leaves the game: closes the socket, starts a fresh main player, removes every screen and
	/// shows a new login screen.
	/// </summary>
	public void backToLoginUI()
	{
		Utility.DebugLog("backToLoginUI");
		m_bWaitReply = false;
		m_bWeakTipShown = false;
		ServerIsConnect = 0;
		NetSender.Instance.Close();
		AutoBattleManager.enableAutoBattle(false);
		BattleManager.isInPVP = false;
		TalkMsgManager = new TalkMsgManager();
		PlayerManager.ResetMainPlayer();

		GUIListener.StopAllCoroutines();
		GUIListener.inNewGuide = false;
		GUIListener.BtnFuncLocked = false;
		Transform anchor = GameObject.Find("Anchor").transform;
		for (int i = anchor.childCount - 1; i >= 0; i--)
		{
			GameObject child = anchor.GetChild(i).gameObject;
			// Renamed so that Find("LoginUI") cannot pick the old screen before it is gone.
			child.name = child.name + "_closed";
			Destroy(child);
		}
		if (GUIListener.MainBackground != null)
		{
			GUIListener.MainBackground.active = true;
		}
		SoundManager.NotifySoundSwitch(SoundManager.SoundType.MainPageSound);
		CreateLoginUI();
	}
}
