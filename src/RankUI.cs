/*
 * Shows a ranking list inside a horizontally scaled drag panel, and registers with the main player
 * as an observer from Start until OnDestroy. Init takes a list of brief player entries: entry 0
 * fills the player's own rank label and gives a rank type, and the remaining entries become rows.
 * The build goes DoInit, then DoClearPanelScrollList, then FillContent, and finishes with
 * ResetPanel. Swipes and arrow buttons share one page guard based on m_Page and m_TotalPage. The
 * PvP and beach buttons check the player's level against configured minimums before opening those
 * screens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using myth;

public class RankUI : CommonUI,IObserver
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

    private Vector2 vecBegin;
    private Vector2 vecEnd;
	private int m_Page = 0;
	private int m_TotalPage = 1;
    private UIPanel m_Panel;
    private UIDraggablePanel m_DragPanel;
    private bool bFirst = true;
    private int rankType;
	
	void Start()
	{
		// Register in observer list
		Actor mainActor = Globals.Instance.PlayerManager.GetMainPlayer();
		mainActor.Register(this);
		
		// Both roots are stretched by WidthScale on x only. The clip width (clipRange.z) is scaled
		// by the same factor so the visible area keeps covering the stretched rows.
		ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale,1.0f,1.0f);
		CardScrollList.transform.localScale = new Vector3(Globals.Instance.WidthScale,1.0f,1.0f);	
		
		
		m_Panel = DragPanel.GetComponent<UIPanel>();
		Vector4 clipRange = m_Panel.clipRange;
		clipRange.z *= Globals.Instance.WidthScale;
		m_Panel.clipRange = clipRange;

        m_DragPanel = DragPanel.GetComponent<UIDraggablePanel>();
        m_DragPanel.onDragFinished = delegate()
        {
        };
	}	

    void Update()
    {
        // Only the first touch is tracked. Its start position is saved on Began and compared on
        // Ended, so a swipe is judged from the straight line between those two points.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                vecBegin = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                vecEnd = touch.position;
                float deltaX = vecEnd.x - vecBegin.x;
                float deltaY = vecEnd.y - vecBegin.y;
                float angleRadian = Mathf.Atan2(deltaY, deltaX);
                float angleDegree = angleRadian * 180.0f / Mathf.PI;
                float distance = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);

                // The swipe must be longer than 200 pixels. A rightward swipe within 45 degrees of
                // horizontal goes back a page. For example, a drag of (+250, +50) gives about 11
                // degrees and a length of about 255, so it calls OnLeftArrowBtnClick.
                if ((angleDegree < 45.0f) && (angleDegree > -45.0f) && distance > 200.0f)
                {

                    OnLeftArrowBtnClick();
                }
                else if (((angleDegree < 180.0f) && (angleDegree > 135.0f) && distance > 200.0f) ||
                    ((angleDegree > -180.0f) && (angleDegree < -135.0f) && distance > 200.0f))
                {
                    OnRightArrowBtnClick();
                }
            }
        }
    }

    private void OnDragFinish()
    {
        Utility.DebugLog("OnDragFinish clipRange.x:" + m_Panel.clipRange.x, this);
        // The clip centre's x shows how far the panel was dragged. Moving it more than 100 units
        // either way counts as a page change.
        if (m_Panel.clipRange.x > 100.0f)
        {
            OnRightArrowBtnClick();
        }
        else if (m_Panel.clipRange.x < -100.0f)
        {
            OnLeftArrowBtnClick();
        }		
    }
		
	public void OnRightArrowBtnClick()
	{
        // The list is cleared only when a further page exists by m_Page and m_TotalPage. The same
        // guard form protects the left arrow with m_Page > 0.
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
	
    public ObserverType GetType()
    {
        return ObserverType.OT_CardBagUI;
    }

    public void Refresh(IObservable obs, int id)
    {

    }

    public void Init(BriefPlayersProto info)
    {
        // Entry 0 of concerns describes the local player. Its leaderCardId becomes the rankType
        // handed to every row, and its level field is shown as the player's rank.
        BriefPlayerProto mySelfData = info.concerns[0];
        rankType = mySelfData.leaderCardId;

        // A value of 3001 is shown as ">3000" rather than as a number.
        if (mySelfData.level == 3001)
        {
            m_youRank.text = Globals.Instance.LangManager.GetString(215) + ">3000";
        }
        else
        {
            m_youRank.text = Globals.Instance.LangManager.GetString(215) + mySelfData.level.ToString();
        }        

        // Both arrows are hidden whenever a new ranking is loaded.
        LeftArrow.gameObject.active = false;
        RightArrow.gameObject.active = false;
        StartCoroutine(DoInit(info));
    }

    private void ResetPanel()
    {
        UIPanel panel = DragPanel.GetComponent<UIPanel>();
        if (panel != null)
        {
            // Only the clip centre is reset. The width and height set in Start, including the
            // WidthScale factor, are kept.
            panel.clipRange = new Vector4(0, 0, panel.clipRange.z, panel.clipRange.w);
        }
        DragPanel.transform.localPosition = new Vector3(0, -138, 0);       

        if (m_DragPanel != null)
        {
            m_DragPanel.Momentum = Vector3.zero;
        }

        // Momentum is zeroed first so the panel does not drift after being moved back.
        m_ScrollBar.scrollValue = 0;
    }

    private void ClearPanelScrollList()
    {
        StartCoroutine(DoClearPanelScrollList());
    }

    IEnumerator DoClearPanelScrollList()
    {
        int count = CardScrollList.transform.GetChildCount();
        // Unity defers Destroy to the end of the frame, so the child count and indices stay valid
        // while this loop runs.
        for (int i = 0; i < count; i++)
        {
            Transform child = CardScrollList.transform.GetChild(i);
            if (child)
            {
                Destroy(child.gameObject);
            }
        }

        ResetPanel();

        yield return 0;
    }
		
	IEnumerator DoInit(BriefPlayersProto info)
	{        
		// Yielding on the nested coroutine makes the rows below start building only after the
		// clear has run.
		yield return StartCoroutine(DoClearPanelScrollList()); /////wait until coroutine finished.
		
		// The short wait lets the deferred Destroy calls finish before new children are added
		// under the same parent.
		yield return new WaitForSeconds(0.1f);
				
		// This position and clip centre apply while rows are added. ResetPanel at the end of
		// FillContent replaces them with y -138 and a zero centre.
		DragPanel.transform.localPosition = new Vector3(0, 22, 0);
		m_Panel.clipRange = new Vector4(0, -104, m_Panel.clipRange.z, m_Panel.clipRange.w);		
		StartCoroutine(FillContent(info));
					
		yield return 0;
	}

    IEnumerator FillContent(BriefPlayersProto info)
    {
        // The loop starts at 1 because entry 0 is the local player. Indices 1 to 3 use the
        // advanced prefab, so the top three ranks look different.
        for (int i = 1; i < info.concerns.Count; i++)
        {
            GameObject go;
            if (i < 4)
            {
                go = Instantiate(ItemRankAdvancePrefab) as GameObject;
            }
            else
            {
                go = Instantiate(ItemRankPrefab) as GameObject;
            }
            go.transform.parent = CardScrollList.transform;
            // Each row sits 135 units below the previous one, starting at -270 for i = 1. Row i =
            // 4 lands at -675.
            go.transform.localPosition = new Vector3(0, -i * 135 - 135, 0);
            go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            ItemRank slot = go.GetComponent<ItemRank>();

            BriefPlayerProto playerData = info.concerns[i];

            int leaderCardLevelAndDiamond = playerData.leaderCardDiamond;
            int leaderCardLevel = 1;
            int leaderCardDiamond = 0;
            // leaderCardDiamond packs two values. Below 10000 it is the level alone. Otherwise the
            // low four digits are the level and the rest minus one is the diamond count. For
            // example, 20050 gives level 50 and diamond 1.
            if (leaderCardLevelAndDiamond < 10000)
            {
                leaderCardLevel = leaderCardLevelAndDiamond;
                leaderCardDiamond = 0;
            }
            else
            {                
                leaderCardLevel = leaderCardLevelAndDiamond % 10000;
                leaderCardDiamond = leaderCardLevelAndDiamond / 10000 - 1;
            }

            // Card Data
            CardData cardData = Globals.Instance.CardManager.GetCardData(playerData.leaderCardId);

            // Only the low byte of cooldown is passed on as the VIP value.
            int vipInfo = (int)playerData.cooldown & 0xFF;

            slot.SetData(rankType, vipInfo, playerData.level, playerData.leaderCardLevel,
                playerData.name, cardData, false, i, leaderCardLevel, leaderCardDiamond);            
        }

        yield return new WaitForSeconds(0.1f);
        ResetPanel();
    }
		
	IEnumerator DoClose()
	{
		yield return StartCoroutine(DoClearPanelScrollList()); /////wait until coroutine finished.
		// The main page is shown only after the list has been cleared.
		Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
	}
	
	public override void OnClose()
	{
		// The close callback comes from CommonUI and is invoked only when one has been set.
		if (m_OnCommonUIClose != null)
		{
			m_OnCommonUIClose(true);
		}
	}

    public void OnDestroy()
    {
        Actor mainActor = Globals.Instance.PlayerManager.GetMainPlayer();
        mainActor.Unregister(this);
    }

    public void OnPVPBtnClicked()
    {
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainInfo = actor.m_property.m_mainPro;
        OthersData data = Globals.Instance.OtherDataManager.GetOtherData(18);
        // The other-data entry with id 18 supplies the minimum player level for PvP. Below it, a
        // tip is shown instead of the PvP screen.
        if (mainInfo.m_level < data.m_Value)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.PvPEnterLevelLimit);
        }
        else
        {
            Globals.Instance.GUIListener.OnPvpUIShow(false);
        }
    }

    public void OnBeachBtnClicked()
    {
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain mainInfo = actor.m_property.m_mainPro;
        OthersData data = Globals.Instance.OtherDataManager.GetOtherData(19);
        // The other-data entry with id 19 gives the minimum level for the beach-head screen. The
        // early return keeps that screen from opening below it.
        if (mainInfo.m_level < data.m_Value)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.BeachHeadFuncUnlock);
            return;
        }
        Globals.Instance.GUIListener.OnBeachHeadMainUIShow();
    }
}
