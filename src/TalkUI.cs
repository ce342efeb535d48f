/*
 * Runs a chat window with a world tab and a private tab, tracking which is showing in m_UIType and
 * reloading it when the main player, with which it registers as an observer, sends a refresh id.
 * Init switches the tab, toggles each window and the pair of tab buttons, and starts a coroutine
 * that destroys the list's rows, waits, resets the scroll panel and builds one row per stored
 * message. Each list has its own coroutine field, and a new rebuild stops the one still running
 * for that list. Sending reads the active tab's input and hands it to NetSender, while the send
 * buttons follow the main player's gold check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using myth;

public class TalkUI : CommonUI,IObserver
{

    public GameObject WorldTalkWnd;
    public GameObject PrivateTalkWnd;

	public GameObject itemTalkMsgPrefab;

	//WorldTalkUI
	public GameObject WorldScrollList;
	public GameObject WorldDraggablePanel;
    public UIInput worldInput;

	//PrivateTalkUI
	public GameObject PrivateScrollList;
	public GameObject PrivateDragPanel;
	
	public UIInput privateInput;
	public UILabel privateTalkName;

    /// <summary>
    /// -1 means no private partner is chosen; sending on the private tab is refused while it holds
    /// -1.
    /// </summary>
    public int privateTalkID = -1;
    public string privateTalkNameStr = string.Empty;
    /// <summary>
    /// Index 0 is the world tab button and index 1 the private tab button, so Init needs at least
    /// two entries.
    /// </summary>
    public List<ImageButtonController> m_BtnGroup = new List<ImageButtonController>();
    /// <summary>
    /// Defaults to WorldTalk, the first enum value, so OnWorldBtnClicked does nothing until Init
    /// has switched to the private tab.
    /// </summary>
    public UIType m_UIType;

    public UIButton worldSendBtn;
    public UIButton privateSendBtn;

    // The list rebuilds under way; each is stopped before the next rebuild of its list starts.
    private Coroutine m_WorldRoutine;
    private Coroutine m_PrivateRoutine;

    /// <summary>
    /// Registers with the main player so Refresh receives talk notifications, which assumes the
    /// player already exists when this component starts.
    /// </summary>
    void Start()
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        mainPlayer.Register(this);
        RefreshBtnState();

        worldInput.label.text = Globals.Instance.LangManager.GetString(284);
        // The placeholder text from language entry 284 is shown grey until the player types.
        worldInput.label.color = Color.gray;

    }

    void Update()
    {

    }

    /// <summary>
    /// Both send buttons take the same enabled state from CheckGold(0, false); a button that is not
    /// assigned is skipped.
    /// </summary>
    private void RefreshBtnState()
    {
        Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainPro = mainPlayer.m_property.m_mainPro;

        if (!mainPro.CheckGold(0, false))
        {
            if (worldSendBtn != null)
            {
                worldSendBtn.isEnabled = false;
            }

            if (privateSendBtn != null)
            {
                privateSendBtn.isEnabled = false;
            }
        }
        else
        {
            if (worldSendBtn != null)
            {
                worldSendBtn.isEnabled = true;
            }

            if (privateSendBtn != null)
            {
                privateSendBtn.isEnabled = true;
            }
        }
    }

    public ObserverType GetType() { return ObserverType.OT_TalkUI; }
	/// <summary>
	/// The id is cast to RefreshType, so 0 means world and 1 private; a list is rebuilt only if its
	/// tab is the one showing, and a private rebuild reuses the stored partner id and name.
	/// </summary>
	public void Refresh(  IObservable obs, int id)
	{
		switch ((RefreshType)id)
		{
		case RefreshType.RT_WorldTalk:
		{
				if (m_UIType == UIType.WorldTalk)
				{
					Init(UIType.WorldTalk);
					
				}
                break;
		}
			
		case RefreshType.RT_PrivateTalk:
		{
				if(m_UIType == UIType.PrivateTalk)
				{
					Init(UIType.PrivateTalk, privateTalkID, privateTalkNameStr);
				}
                break;
		}
		default:
				break;
		}
	}

    /// <summary>
    /// Each call also clears the unread count, whichever tab it opens.
    /// </summary>
    public void Init(UIType type, int privateID = -1, string name = "")//重置当前显示状态
    {
        if (type == UIType.WorldTalk)
        {
			m_BtnGroup[0].isPressed = true;
			m_BtnGroup[1].isPressed = false;
			
			WorldTalkWnd.active = true;
			WorldTalkWnd.SetActiveRecursively(true);

			PrivateTalkWnd.active = false;
			PrivateTalkWnd.SetActiveRecursively(false);

            SetWorldTalkData();
        }
        else if (type == UIType.PrivateTalk)
        {
            m_BtnGroup[0].isPressed = false;
            m_BtnGroup[1].isPressed = true;

            WorldTalkWnd.active = false;
            WorldTalkWnd.SetActiveRecursively(false);

            PrivateTalkWnd.active = true;
            PrivateTalkWnd.SetActiveRecursively(true);

            // With no partner id, the social UI is opened instead, main UI buttons are locked, and
            // the private list, stored id and name keep their old values.
            if (privateID == -1)//默认进来为展示好友界面
            {
                Globals.Instance.GUIListener.BtnFuncLocked = true;
                Globals.Instance.GUIListener.SetEnableMainInfoUI(true);
                Globals.Instance.GUIListener.OnSocialUIShow(true);
            }
            else
            {
                privateTalkID = privateID;
                SetPrivateTalkData(privateTalkID);
                // Everything from the VIP marker onward is cut, so "Name [FFD700]VIP" becomes
                // "Name"; the stored name is the trimmed one, so later calls pass it without the
                // marker.
                string vipStr = " [FFD700]VIP";
                if (name.Contains(vipStr))
                {
                    int nIndex = name.IndexOf(vipStr);
                    name = name.Remove(nIndex);
                }
                privateTalkName.text = name;
                privateTalkNameStr = name;
            }
        }

        m_UIType = type;
		Globals.Instance.TalkMsgManager.ClearUnreadNum();
    }

	//切换显示世界聊天窗口
	public void OnWorldBtnClicked()
	{
		// Returning early avoids rebuilding a list that is already showing.
		if (m_UIType == UIType.WorldTalk)
		{
			return;
		}
		Init(UIType.WorldTalk);
	}
	
	//切换显示私聊窗口
	public void OnPrivateBtnClicked()
	{
		if (m_UIType == UIType.PrivateTalk)
		{
			return;
		}
		Init(UIType.PrivateTalk, privateTalkID, privateTalkNameStr);
	}


    public void SetWorldTalkData()
    {
        // Stopping the earlier run first keeps two rebuilds from adding rows to the same list at
        // once.
        if (m_WorldRoutine != null) StopCoroutine(m_WorldRoutine);
        m_WorldRoutine = StartCoroutine(DoSetWorldTalkData());
    }


    private IEnumerator DoSetWorldTalkData()
	{
        yield return StartCoroutine(DoClearScrollList(true)); //已经Destory对象了，需要等几针，否则可能出现同名对象，进而出现clone错误....
        yield return new WaitForSeconds(0.1f);
        ResetWorldPanel();

		// Restriction is off while rows are added and turned back on once every row is placed.
		UIDraggablePanel dpanel = WorldDraggablePanel.GetComponent<UIDraggablePanel>();
        if (dpanel != null)
        {
		    dpanel.restrictWithinPanel = false;
        }

        List<S2CTalkProto> talkMsgList = Globals.Instance.TalkMsgManager.worldTalkMsgList;
        int index = 0;
        // Rows are built from the last list entry to the first, 135 units apart: with three
        // messages, entries 2, 1 and 0 land at y 0, -135 and -270.
        for (int i = talkMsgList.Count - 1; i >= 0; i--)
        {
            S2CTalkProto info = talkMsgList[i];
            GameObject talkMsgGO = UnityEngine.GameObject.Instantiate(itemTalkMsgPrefab) as GameObject;
            if (talkMsgGO)
            {
                talkMsgGO.transform.parent = WorldScrollList.transform;
                talkMsgGO.transform.localPosition = new Vector3(0, -index * 135, 0);
                talkMsgGO.transform.localScale = new Vector3(1, 1, 1);
                ItemTalkMsg talkCell = talkMsgGO.GetComponent<ItemTalkMsg>();
                talkCell.setData(info.sendPlayerId, info.msg, info.sendPlayerName, ItemTalkMsg.ItemTalkType.WorldTalkItem);
            }
            index++;
        }

        if (dpanel != null)
        {
            dpanel.restrictWithinPanel = true;
        }

        // The grid, when present, lays out the rows again after they have all been placed by hand.
        UIGrid grid = WorldScrollList.GetComponent<UIGrid>();
        if (grid)
        {
            grid.Reposition();
        }
	}


    /// <summary>
    /// 设置私信对话内容
    /// </summary>
    /// <param name="talkID">对话的ID</param>
    public void SetPrivateTalkData(int talkID)
    {
        // The world and private lists use separate coroutine fields, so a private rebuild never
        // stops a world rebuild.
        if (m_PrivateRoutine != null) StopCoroutine(m_PrivateRoutine);
        m_PrivateRoutine = StartCoroutine(DoSetPrivateTalkData(talkID));
    }

    private IEnumerator DoSetPrivateTalkData(int talkID)
    {
        // Clears the private rows and waits, for the same reason as the world list.
        yield return StartCoroutine(DoClearScrollList(false));
        yield return new WaitForSeconds(0.1f);
        ResetPrivatePanel();

        UIDraggablePanel dpanel = PrivateDragPanel.GetComponent<UIDraggablePanel>();
        if (dpanel != null)
        {
            dpanel.restrictWithinPanel = false;
        }

        // Rows come from the message list stored for this partner id.
        List<S2CTalkProto> talkMsgList = Globals.Instance.TalkMsgManager.getPrivateMsgListWithId(talkID);
        int index = 0;
        for (int i = talkMsgList.Count - 1; i >= 0; i--)
        {
            S2CTalkProto info = talkMsgList[i];

            GameObject talkMsgGO = UnityEngine.GameObject.Instantiate(itemTalkMsgPrefab) as GameObject;
            if (talkMsgGO)
            {
                talkMsgGO.transform.parent = PrivateScrollList.transform;
                talkMsgGO.transform.localPosition = new Vector3(0, -index * 135, 0);
                talkMsgGO.transform.localScale = new Vector3(1, 1, 1);
                ItemTalkMsg talkCell = talkMsgGO.GetComponent<ItemTalkMsg>();
                talkCell.setData(info.sendPlayerId, info.msg, info.sendPlayerName, ItemTalkMsg.ItemTalkType.PrivateTalkItem);

                // Private cells appear one every 0.03 s, so a conversation of 40 messages takes
                // about 1.2 s to fill; a second rebuild started meanwhile stops this one.
                yield return new WaitForSeconds(.03f);
            }

            index++;
        }

        if (dpanel != null)
        {
            dpanel.restrictWithinPanel = true;
        }

        UIGrid grid = PrivateScrollList.GetComponent<UIGrid>();
        if (grid)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Zeroes the clip offset while keeping the clip size (z, w), then puts the panel back at a
    /// fixed local position with no momentum, so a rebuilt list starts from its resting scroll
    /// position.
    /// </summary>
    private void ResetWorldPanel()
    {
        UIPanel panel = WorldDraggablePanel.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipRange = new Vector4(0, 0, panel.clipRange.z, panel.clipRange.w);
        }

        UIDraggablePanel dpanel = WorldDraggablePanel.GetComponent<UIDraggablePanel>();
        if (dpanel != null)
        {
            dpanel.transform.localPosition = new Vector3(-7f, -98f, -1f);
            dpanel.Momentum = Vector3.zero;
        }
    }

    /// <summary>
    /// Same reset as the world panel, but with the private panel's own fixed position.
    /// </summary>
    private void ResetPrivatePanel()
    {
        UIPanel panel = PrivateDragPanel.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipRange = new Vector4(0, 0, panel.clipRange.z, panel.clipRange.w);
        }

        UIDraggablePanel dpanel = PrivateDragPanel.GetComponent<UIDraggablePanel>();
        if (dpanel != null)
        {
            dpanel.transform.localPosition = new Vector3(52f, -41f, -1f);
            dpanel.Momentum = Vector3.zero;
        }
    }

    private IEnumerator DoClearScrollList(bool bWorld)
    {
        int count = 0;

        if (bWorld)
        {
            // The child count is read once before the loop starts.
            count = WorldScrollList.transform.GetChildCount();
        }
        else
        {
            count = PrivateScrollList.transform.childCount;
        }

        for (int i = 0; i < count; i++)
        {
            Transform t = null;
            if (bWorld)
            {
                t = WorldScrollList.transform.GetChild(i);
            }
            else
            {
                t = PrivateScrollList.transform.GetChild(i);
            }

            if (t)
            {
                // Unity's Destroy takes effect at the end of the frame, so the children and their
                // indices stay in place while this loop runs.
                GameObject.Destroy(t.gameObject);
            }
        }

        // Waiting one frame lets the destroyed rows go before the caller continues.
        yield return 0;
    }

   

    public void OnSendBtnClick()
    {
        if (m_UIType == UIType.WorldTalk)
        {
            // Empty input is ignored on both tabs.
            if (worldInput.text == string.Empty)
            {
                return;
            }

            int roleID = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro.m_id;
            // A world message carries the main player's id, while a private message carries the
            // partner's id in the same argument.
            NetSender.Instance.SendTalkMsg((int)S2CTalkProto.TALK_TYPE.TALK_WORLD, roleID, worldInput.text);
            // The input is cleared after each send.
            worldInput.text = string.Empty;
        }
        else if (m_UIType == UIType.PrivateTalk)
        {
            // Sending is refused until a partner has been chosen through Init.
            if (privateTalkID == -1 || privateInput.text == string.Empty)
            {
                return;
            }

            Utility.DebugLogWarning("privateID:" + privateTalkID, null); 
            NetSender.Instance.SendTalkMsg((int)S2CTalkProto.TALK_TYPE.TALK_PRIVATE, privateTalkID, privateInput.text);
            privateInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Init switches on this value and m_UIType stores it.
    /// </summary>
    public enum UIType
    {
        WorldTalk,
        PrivateTalk,
    }

    public enum RefreshType
    {
        RT_WorldTalk,
        RT_PrivateTalk,
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshTalkUI(UIType type, int ptid = -1, string name = "")
    {
        // Reloads only if the requested tab is the one showing; a private refresh with the default
        // id -1 opens the social UI instead of a conversation.
        if (type == m_UIType)
        {
            Init(type, ptid, name);
            Utility.DebugLogWarning("RefreshTalkUI:" + name, null); 
        }

        // Send buttons are updated even when the list is not reloaded.
        RefreshBtnState();
    }

    /// <summary>
    /// Only writes a warning log; nothing is sent from here.
    /// </summary>
    public void OnSubmit()
    {
        Utility.DebugLogWarning("OnSubmit", null); 
    }
}
