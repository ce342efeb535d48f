/*
 * Shows a ranking list. Init takes a list of brief player records: entry 0 is the viewer's own
 * rank, and its leaderCardId carries the board code that the rest of the class reads back from
 * rankType. DoInit clears the old rows and then starts FillContent, which builds one row per
 * remaining entry and resets the scroll panel. The board buttons send a refresh request for
 * another board and rely on Init being called again with the answer. Start must run before the
 * DoInit coroutine, because DoInit reads m_Panel, which Start assigns.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;


using myth;



public class MainRankUI : CommonUI,IObserver

{

    public GameObject CardScrollList;

    public GameObject DragPanel;

    public GameObject ParentWnd;

    public UIScrollBar m_ScrollBar;

    public GameObject ItemRankPrefab;

    public GameObject ItemRankAdvancePrefab;

    
    public UIButton LeftArrow;

    public UIButton RightArrow;

    public UILabel m_youRank;

    //排行榜
    public ImageButtonController btnLv;
    public ImageButtonController BtnPvp;
    public ImageButtonController BtnBattle;
    public ImageButtonController BtnVip;



	/// <summary>
	/// Screen positions of the current touch's start and end, used by Update to measure a swipe.
	/// </summary>
	Vector2 vecBegin;
	Vector2 vecEnd;

    int m_Page = 0;

    int m_TotalPage = 1;

    bool bFirst = true;

    UIPanel m_Panel;

    UIDraggablePanel m_DragPanel;

    /// <summary>
    /// Board code taken from entry 0: 0 is the PVP board, -2 battle power, -3 level and -4 VIP,
    /// judging by the buttons that request each code.
    /// </summary>
    private int rankType;



    void Start()

    {

        // Paired with the Unregister call in OnDestroy, so the main player does not keep a
        // reference to a destroyed window.
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();

        actor.Register(this);
		
		ParentWnd.transform.localScale =  new Vector3(Globals.Instance.WidthScale, 1, 1);
        CardScrollList.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1, 1);

        m_Panel = DragPanel.GetComponent<UIPanel>();
        
        //X是左右，Z是宽度
        Vector4 range = m_Panel.clipRange;
        // The clip width is scaled by the same factor as the list, so the visible area matches the
        // stretched rows; for example, a width of 800 with scale 1.2 becomes 960.
        range.z *= Globals.Instance.WidthScale;
        m_Panel.clipRange = range;

        m_DragPanel = DragPanel.GetComponent<UIDraggablePanel>();

        m_DragPanel.onDragFinished = delegate()
        {
        };

    }

    void Update()
    {
        // Detect 0 touch in the touch list
	    if (Input.touchCount > 0)
	    {
		    // All the touch defined
		    Touch touch = Input.GetTouch(0);
		    
		    // When the user first touches
		    if(touch.phase == TouchPhase.Began)
		    {
			    vecBegin = touch.position;
		    }
		    // When the user stops touching, both coordinate are altered
		    else if(touch.phase == TouchPhase.Ended)
		    {
			    // The swipe is measured from the first touch's Began position to its Ended
			    // position; moves in between are ignored.
			    vecEnd = touch.position;
			    // Substract the two touch coordinate
			    float hori = vecEnd.x - vecBegin.x;
			    float vert = vecEnd.y - vecBegin.y;
			
			    // Calculation of the angles
			    
			    // Angle is in Radian
                float angle = Mathf.Atan2(vert, hori);
			
			    // Convert to Degree
                float fAngleDegree = angle * Mathf.Rad2Deg;
			
			    // Get the distance
                float distance = Mathf.Sqrt(hori * hori + vert * vert);
			
			    // Detect a horizontal swipe longer than 200 pixels
                if (fAngleDegree < 45 && fAngleDegree > -45 && distance > 200)
                {
                    OnLeftArrowBtnClick();
                }
                else if (fAngleDegree < 180 && fAngleDegree > 135 && distance > 200 || fAngleDegree > -180 && fAngleDegree < -135 && distance > 200)
                {
                    OnRightArrowBtnClick();
                }
		    }
	    }
    }

    void OnDragFinish()
    {
        Utility.DebugLog("OnDragFinish clipRange.x:" + m_Panel.clipRange.x, this);
        // A positive clip x past 100 units means the content was dragged left far enough to count
        // as a next-page gesture.
        if (m_Panel.clipRange.x > 100f)
        {
            OnRightArrowBtnClick();
        }
        else if (m_Panel.clipRange.x < -100f)
        {
            OnLeftArrowBtnClick();
        }

    }


    public void OnRightArrowBtnClick()
    {
        if (m_Page + 1 < m_TotalPage)
        {
            ClearPanelScrollList();
            bFirst = false;
        }
    }

    public void OnLeftArrowBtnClick()
    {
        if (m_Page > 0)
        {
            ClearPanelScrollList();
            bFirst = false;
        }
    }

    #region IObserver


    public ObserverType GetType()
    {
        return ObserverType.OT_CardBagUI;
    }

    public void Refresh(IObservable obs, int id)
    {

    }

    #endregion

    public void Init(BriefPlayersProto info)
    {
        // This throws if concerns is empty, so the server reply must always include the viewer's
        // own entry first.
        BriefPlayerProto playerInfo = info.concerns[0];

        string rankString = string.Empty;
       
        rankType = playerInfo.leaderCardId;
        // Codes other than these four leave rankString empty, so only the number is shown.
        if (playerInfo.leaderCardId == 0)
        {
            rankString = Globals.Instance.LangManager.GetString(289);
        }
        else if (playerInfo.leaderCardId == -2)
        {
            rankString = Globals.Instance.LangManager.GetString(292);
        }
		else if (playerInfo.leaderCardId == -3)
		{
			rankString = Globals.Instance.LangManager.GetString(290);
		}
		else if (playerInfo.leaderCardId == -4)
		{
			rankString = Globals.Instance.LangManager.GetString(291);
		}

        btnPress(rankType);

        // A level of 3001 is the marker for being outside the listed ranks and is shown as
        // ">3000"; otherwise level is the viewer's rank number.
        if (playerInfo.level == 3001)
        {
            m_youRank.text = rankString + ">3000";
        }
        else
        {
            m_youRank.text = rankString + playerInfo.level;
        }

        LeftArrow.active = false;
        RightArrow.active = false;

        StartCoroutine(DoInit(info));
    }

    void ResetPanel()
    {

        UIPanel panel = DragPanel.GetComponent<UIPanel>();
        if (panel != null)
        {
            // Only the clip offset is reset; the width and height set in Start are kept.
            panel.clipRange = new Vector4(0, 0, panel.clipRange.z, panel.clipRange.w);
        }
        DragPanel.transform.localPosition = new Vector3(0, -138, 0);

        if (m_DragPanel != null)
        {
            m_DragPanel.Momentum = Vector3.zero;
        }
        m_ScrollBar.scrollValue = 0;
    }

    void ClearPanelScrollList()
    {
        StartCoroutine(DoClearPanelScrollList());
    }

    IEnumerator DoClearPanelScrollList()
    {
        int nCOunt = CardScrollList.transform.GetChildCount();
        // Unity's Destroy takes effect after the current frame, so the child count and indices
        // stay stable while this loop runs.
        for (int i = 0; i < nCOunt; i++)
        {
            Transform node = CardScrollList.transform.GetChild(i);
            if (node)
            {
                Destroy(node.gameObject);
            }
        }

        ResetPanel();

        yield return 0;
    }

    IEnumerator DoInit(BriefPlayersProto info)
    {
        // The old rows are cleared before the wait, so the new rows are not mixed with rows
        // pending destruction.
        yield return StartCoroutine(DoClearPanelScrollList());
        yield return new WaitForSeconds(0.1f);

        DragPanel.transform.localPosition = new Vector3(0, 22, 0);

        m_Panel.clipRange = new Vector4(0f, -104f, m_Panel.clipRange.z, m_Panel.clipRange.w);

        // FillContent is started without being awaited, so DoInit finishes before the rows exist.
        StartCoroutine(FillContent(info));

        yield return 0;
    }

    IEnumerator FillContent(BriefPlayersProto info)
    {
        // Starts at 1 because entry 0 is the viewer's own rank, shown in m_youRank.
        for (int i = 1; i < info.concerns.Count; i++)
        {
            GameObject go;

            // Entries 1 to 3, the top three, use the advanced row prefab.
            if (i < 4)
            {
                go = Instantiate(ItemRankAdvancePrefab) as GameObject;
            }
            else
            {
                go = Instantiate(ItemRankPrefab) as GameObject;
            }
 
            go.transform.parent = CardScrollList.transform;
            // Rows are spaced 135 units apart, starting one extra step down: i = 1 sits at -270
            // and i = 4 at -675.
            go.transform.localPosition = new Vector3(0, -i * 135 - 135, 0);
            go.transform.localScale = new Vector3(1, 1, 1);
            
            ItemRank slot = go.GetComponent<ItemRank>();
            
            BriefPlayerProto player = info.concerns[i]; 
            
            int leaderCardLevelAndDiamond = player.leaderCardDiamond;
            int leaderCardLevel = 1;
            int leaderCardDiamond = 0;
            // The field packs two values. Below 10000 it is a plain level. Otherwise the low four
            // digits are the level, and the quotient minus one is the diamond count; for example,
            // 30045 gives level 45 and diamond 2.
            if (leaderCardLevelAndDiamond < 10000)
            {
                leaderCardLevel = leaderCardLevelAndDiamond;
                leaderCardDiamond = 0;
            }
            else
            {
                leaderCardLevel = leaderCardLevelAndDiamond % 10000;
                leaderCardDiamond = (leaderCardLevelAndDiamond / 10000 - 1);
            }

            CardData cd = Globals.Instance.CardManager.GetCardData(player.leaderCardId);

            // Only the low 8 bits of cooldown hold the VIP level; for example, 0x105 gives 5.
            int vip = (int)player.cooldown & 0xff;
            slot.SetData(rankType, vip, player.level, player.leaderCardLevel, player.name, cd, false, i, leaderCardLevel, leaderCardDiamond);

        }
        
        yield return new WaitForSeconds(0.1f);

        // This runs after the rows are placed and overrides the position and clip offset set in
        // DoInit, leaving the panel at y -138 with the scroll bar at the top.
        ResetPanel();
    }

    IEnumerator DoClose()
    {
        yield return StartCoroutine(DoClearPanelScrollList());
        // Runs only after all rows are cleared, then asks the listener to show the main page.
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }

    //关闭界面操作
    public override void OnClose()
    {
        if (m_OnCommonUIClose != null)
        {
            // The callback is optional and receives true when the window closes.
            m_OnCommonUIClose(true);
        }
    }

    public void OnDestroy()
    {
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        actor.Unregister(this);
    }

    /// <summary>
    /// 等级榜
    /// </summary>
    public void OnLevelBtnClicked()
    {
		if (rankType != -3)
		{
		    NetSender.Instance.SendHegemonyRefresh(-3);
		}
    }

    /// <summary>
    /// 战力榜
    /// </summary>
    public void OnBattlePowerBtnClicked()
    {
		if (rankType != -2)
		{
		    NetSender.Instance.SendHegemonyRefresh(-2);
		}
    }

    /// <summary>
    /// VIP榜
    /// </summary>
    public void OnVIPBtnClicked()
    {
		if (rankType != -4)
		{
		    NetSender.Instance.SendHegemonyRefresh(-4);
		}
    }
	/// <summary>
	/// PVP按钮点击
	/// </summary>
	public void OnPVPRankBtnClick()
	{
		// The PVP board arrives with code 0 but is requested with -1, so the check and the request
		// use different values.
		if (rankType != 0)
		{
		    NetSender.Instance.SendHegemonyRefresh(-1);
		}
	}

    private void btnPress(int type)
    {
        // Each known code presses exactly one of the four board buttons and releases the others;
        // an unknown code leaves all button states as they were.
        switch (type)
        {
            case 0:
                btnLv.isPressed = false;
                BtnPvp.isPressed = true;
                BtnBattle.isPressed = false;
                BtnVip.isPressed = false;
                break;
            case -2:
                btnLv.isPressed = false;
                BtnPvp.isPressed = false;
                BtnBattle.isPressed = true;
                BtnVip.isPressed = false;
                break;
            case -3:
                btnLv.isPressed = true;
                BtnPvp.isPressed = false;
                BtnBattle.isPressed = false;
                BtnVip.isPressed = false;
                break;
            case -4:
                btnLv.isPressed = false;
                BtnPvp.isPressed = false;
                BtnBattle.isPressed = false;
                BtnVip.isPressed = true;
                break;
            default:

                break;
        }
    }
}
