/*
 * Lets the player pick a card for level-up, transform ("Zhuan") or equip. Init filters the
 * player's cards by an optional quality into SortCardList: cards passing HasCard come first, in
 * dictionary order, and the rest follow in descending comparer order. Pages hold 20 cards each.
 * The DoInit coroutine clears the list and builds one page, sliding the items in one by one. The
 * quality slot buttons and the page arrows or swipes all rebuild through m_InitRoutine, which
 * stops any build still running before a new one starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using myth;

public class SelectCardLevelupUI : CommonUI
{
	public enum SelectCardFromType
	{
		CardLevelup = 0,
		CardZhuan,
        CardEquip,
	}
	
	public GameObject PanelScrollList;
	public GameObject DragPanel;
	public GameObject ParentWnd;
	public UIScrollBar m_ScrollBar;	
	public GameObject ItemCardLevelupPrefab;		
	public GameObject TitleLevelup;
	public GameObject TitleTansform;
	
    public GameObject TitleMainFrame;
    public GameObject TitleBack;
    public GameObject TopBtnGroup;

    public UILabel TotalCardNumLabel;
	public UILabel PageLabel;
	public UIButton LeftArrowBtn;
	public UIButton RightArrowBtn;
    
    public UIAtlas m_Atlas;
    public GameObject[] m_Slots;

    private UIPanel m_Panel;
    private UIDraggablePanel m_DragPanel;
	private int m_Page = 0;
	private int m_TotalPage = 1;
    private Coroutine m_InitRoutine;	// the page rebuild under way, stopped before the next starts
    private SelectCardFromType m_type;

    private Vector2 vecBegin;
    private Vector2 vecEnd;
	
	/// <summary>
	/// This is the filtered and ordered list every page is cut from. Init rebuilds it, and the
	/// arrows page through it without filtering again.
	/// </summary>
	private List<CardInfo> SortCardList = new List<CardInfo>();
	
	void Start()
	{
		ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale,1.0f,1.0f);		
		PanelScrollList.transform.localScale = new Vector3(Globals.Instance.WidthScale,1.0f,1.0f);	

		m_DragPanel = DragPanel.GetComponent<UIDraggablePanel>();
        m_Panel = DragPanel.GetComponent<UIPanel>();
        Vector4 clipRange = m_Panel.clipRange;
        // The clip width is scaled by the same WidthScale as the stretched list so the visible
        // area matches.
        clipRange.z *= Globals.Instance.WidthScale;
        m_Panel.clipRange = clipRange;

        m_DragPanel = DragPanel.GetComponent<UIDraggablePanel>();
        m_DragPanel.onDragFinished = delegate()
        {
        };
	}		

    void Update()
    {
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
                float jiaodu = Mathf.Atan2(deltaY, deltaX);
                float jiaodu1 = jiaodu * 180.0f / Mathf.PI;
                float distance = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);

                // Swipe paging uses the same rule as the arrows: the swipe must be longer than 200
                // pixels, a rightward swipe goes to the previous page and a leftward one to the
                // next.
                if ((jiaodu1 < 45.0f) && (jiaodu1 > -45.0f) && distance > 200.0f)
                {

                    OnLeftArrowBtnClick();
                }
                else if (((jiaodu1 < 180.0f) && (jiaodu1 > 135.0f) && distance > 200.0f) ||
                    ((jiaodu1 > -180.0f) && (jiaodu1 < -135.0f) && distance > 200.0f))
                {
                    OnRightArrowBtnClick();
                }
            }
        }
    }

    private void OnDragFinish()
    {
        Utility.DebugLog("OnDragFinish clipRange.x:" + m_Panel.clipRange.x, this);
        // A drag that moves the clip centre more than 100 units either way is treated as a page
        // turn.
        if (m_Panel.clipRange.x > 100.0f)
        {
            OnRightArrowBtnClick();
        }
        else if (m_Panel.clipRange.x < -100.0f)
        {
            OnLeftArrowBtnClick();
        }		
    }
	
	IEnumerator ClearPanelList()
	{
        float sliderVal = m_ScrollBar.scrollValue;
        int count = PanelScrollList.transform.GetChildCount();
        // Destroy is deferred to the end of the frame, so the indices stay valid while children
        // are removed.
        for (int i = 0; i < count; i++)
        {
            Transform child = PanelScrollList.transform.GetChild(i);
            if (child && child.name != "Item0") //Item0 is the prefab item and is not cleared.
            {
                Destroy(child.gameObject);
            }
        }

        if (m_DragPanel != null)
        {
            m_DragPanel.Momentum = Vector3.zero;
        }        

		yield return 0;
	}

    private void ResetPanel()
    {
        UIPanel panel = DragPanel.GetComponent<UIPanel>();
        if (panel != null)
        {
            // The clip centre's y is set to -82 and the panel is placed at the origin. The clip
            // width and height are kept.
            panel.clipRange = new Vector4(0, -82, panel.clipRange.z, panel.clipRange.w);
        }
        DragPanel.transform.localPosition = new Vector3(0, 0, 0);

        if (m_DragPanel != null)
        {
            m_DragPanel.Momentum = Vector3.zero;
        }
        m_ScrollBar.scrollValue = 0;
    }
		
	IEnumerator DoInit(int quality, int instID, SelectCardFromType type, int page, bool bNewGuide)
	{		
		// The old items are cleared before ShowPage updates the labels for the requested page.
		yield return StartCoroutine(ClearPanelList()); /////wait until coroutine finished.

        ResetPanel();
        int count = SortCardList.Count;
		ShowPage(page, count);
				
		//slider effect
        UIDraggablePanel dpanel = DragPanel.GetComponent<UIDraggablePanel>();
        if (dpanel != null)
        {
            // Restriction is switched off while items are added and animated in, then switched
            // back on at the end.
            dpanel.restrictWithinPanel = false;
        }
        int index = 1;		
		// Page p covers SortCardList indices p*20 up to p*20+19, capped at the list length. Page 1
		// of 45 cards, for example, covers indices 20 to 39.
		for (int i = page * 20, j = 0; i < count && j < 20; i++, j++)
		{
			CardData cardData = Globals.Instance.CardManager.GetCardData(SortCardList[i].id);
            // Quality q keeps cards of star level q + 2, so slot 0 keeps star 2. Skipped cards do
            // not advance index, which leaves no gaps between rows.
            if (quality != -1)
            {
                if (cardData == null)
                {
                    continue;
                }
                if (cardData.m_StarLevel != quality + 2)
                {
                    continue;
                }
            }


			GameObject go = Instantiate(ItemCardLevelupPrefab) as GameObject;			
            if (go) {                   
				go.transform.parent = PanelScrollList.transform;
				// Rows are placed 135 units apart, with the first at y -135.
				go.transform.localPosition = new Vector3(0, -index * 135, 0);
				go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // Outside the new-player guide, each item slides in from local x 600 over 0.1 s,
                // with a 0.03 s pause before the next. In guide mode the whole page is built at
                // once.
                if (!bNewGuide)
                {
                    iTween.MoveFrom(go, iTween.Hash("x", 600, "time", 0.1f, "islocal", true));
                    yield return new WaitForSeconds(0.03f);
                }

                if (cardData != null)
                {
				    ItemCardLevelup comp = go.GetComponent<ItemCardLevelup>();
				    if (comp != null)
				    {
                        comp.SetData(SortCardList[i].level, 
                                     cardData, 
                                     SortCardList[i].instId,
                                     m_type, 
                                     false,
                                     SortCardList[i].diamondLevel);
				    }
                }
				index++;
			}			
		}
        yield return new WaitForSeconds(0.03f);

        if (dpanel != null)
        {
            dpanel.restrictWithinPanel = true;
        }

        // The grid, if present, is told to lay out the children again now that the page is
        // complete.
        UIGrid grid = PanelScrollList.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }
    public void Init(int quality, int instID, SelectCardFromType type, int page, bool bNewGuide)
    {    
		m_type = type;
        // The instance id is kept so the return button can reopen the screen it came from.
        m_InstID = instID;
		Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain playerProp = actor.m_property.m_mainPro;	
        PlayerPropertyCard playerCardProp = actor.m_property.m_CardPro;
		
		// Each mode sets its own title objects. Only equip mode shows the top button group and
		// hides TitleMainFrame.
		if (type == SelectCardFromType.CardLevelup)
		{			
			TitleBack.active = true;
			TitleLevelup.active = true;
			TitleTansform.active = false;
            TopBtnGroup.active = false;			
		}
		else if (type == SelectCardFromType.CardZhuan)
		{
			TitleBack.active = true;
			TitleLevelup.active = false;
			TitleTansform.active = true;
            TopBtnGroup.active = false;			
		}
        else if (type == SelectCardFromType.CardEquip)
        {
            TitleBack.active = false;
            TitleMainFrame.active = false;
            TitleLevelup.active = false;
            TitleTansform.active = false;
            TopBtnGroup.active = true;
        }        

		//filter cards
		SortCardList.Clear();
		List<CardInfo> cardArray = new List<CardInfo>();	
		foreach (KeyValuePair<int,CardInfo> cards in playerCardProp.m_CardList)
		{
			// Cards passing HasCard are added straight to SortCardList in dictionary order. The
			// others go into cardArray to be sorted and appended after them.
			if (playerProp.HasCard(cards.Key))
			{
				if (quality != -1)
				{						
					CardData cardData = Globals.Instance.CardManager.GetCardData(cards.Value.id);	
					if (cardData != null && cardData.m_StarLevel == quality + 2)
					{
						SortCardList.Add(cards.Value);
					}
				}
				else
				{
					SortCardList.Add(cards.Value);
				}				
			}
			else if (quality != -1)
			{
				CardData cardData = Globals.Instance.CardManager.GetCardData(cards.Value.id);			                               
				if (type == SelectCardFromType.CardEquip ||
					type == SelectCardFromType.CardLevelup ||
					type == SelectCardFromType.CardZhuan)
				{
					// In these three modes, cards not passing HasCard also need an m_CardID below
					// 100000 to be listed.
					if (cardData != null && cardData.m_StarLevel == quality + 2 && cardData.m_CardID < 100000)
					{
						cardArray.Add(cards.Value);
					}
				}
				else
				{
					if (cardData != null && cardData.m_StarLevel == quality + 2)
					{
						cardArray.Add(cards.Value);
					}					
				}
				
			}
			else
			{
				CardData cardData = Globals.Instance.CardManager.GetCardData(cards.Value.id);			                               
				if (type == SelectCardFromType.CardEquip ||						
					type == SelectCardFromType.CardLevelup ||
					type == SelectCardFromType.CardZhuan)
				{
					if (cardData != null && cardData.m_CardID < 100000)
					{
						cardArray.Add(cards.Value);
					}					
				}
				else
				{
					cardArray.Add(cards.Value);
				}
			}
        }

        if (type == SelectCardFromType.CardLevelup)
        {
            if (cardArray.Count > 0)
            {
                // Sorting and then reversing puts cardArray in descending comparer order.
                cardArray.Sort(new CompareByLevelup());
                cardArray.Reverse();
                SortCardList.AddRange(cardArray);
            }			
        }
        else if (type == SelectCardFromType.CardZhuan)
        {
            if (cardArray.Count > 0)
            {
                cardArray.Sort(new CompareByTransform());
                cardArray.Reverse();
                SortCardList.AddRange(cardArray);
            }
        }
        else if (type == SelectCardFromType.CardEquip)
        {
            if (cardArray.Count > 0)
            {
				cardArray.Sort(new CompareByLevelup());
                cardArray.Reverse();
                SortCardList.AddRange(cardArray);
            }
        }

		// The labels and arrows are updated straight away. DoInit updates them again once the old
		// items are cleared.
		ShowPage(page, SortCardList.Count);		
		// Any build still running is stopped first, so two coroutines never add items to the list
		// at the same time.
		if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
		m_InitRoutine = StartCoroutine(DoInit(quality, instID, type, page, bNewGuide));
	}
	
	private void ShowPage(int page, int count)
	{		
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyMain playerProp = actor.m_property.m_mainPro;	
		m_Page = page;
        
        if (count > 0)
        {
            // This rounds count / 20 up. 40 cards give 2 pages and 45 give 3. An empty list still
            // counts as one page.
            m_TotalPage = count % 20 == 0 ? count / 20 : count / 20 + 1;
        }
        else
        {
            m_TotalPage = 1;
        }

		// The page is clamped to the last one, so asking for page 5 of a 2-page list shows page 2.
		if (m_Page > m_TotalPage - 1)
		{
			m_Page = m_TotalPage - 1;
		}
        string cardCount = count.ToString();

        // The capacity after the slash is the VIP level's m_MaxSlot plus the baseSlots of the
        // level data at index m_level - 1. It is left out when there is no VIP data.
        LevelData levelData = Globals.Instance.LevelManager.GetLevelData(playerProp.m_level - 1);
        VipData vipData = Globals.Instance.OtherDataManager.GetVipData(playerProp.m_VipInfo.level);
        if (vipData != null)
        {
            cardCount = cardCount + "/" + (vipData.m_MaxSlot + levelData.baseSlots);
        }

        PageLabel.text = (m_Page + 1) + "/" + m_TotalPage;
        TotalCardNumLabel.text = cardCount;

		if (m_Page > 0)
		{
			LeftArrowBtn.gameObject.SetActiveRecursively(true);				
		}
		else
		{
			LeftArrowBtn.gameObject.SetActiveRecursively(false);
		}
			
		if (m_Page + 1 < m_TotalPage)
		{
			RightArrowBtn.gameObject.SetActiveRecursively(true);
		}
		else
		{
			RightArrowBtn.gameObject.SetActiveRecursively(false);
		}
	}
    private void UpdateSlotMark(int slot)
    {
        // Clicking a different slot moves the "mark" sprite to it, or creates one if no filter was
        // active, then rebuilds from page 0 with that quality. Clicking the marked slot again
        // removes the mark and clears the filter back to -1.
        if (m_CardQuality != slot)
        {
            if (m_CardQuality != -1)
            {
                Transform oldTrans = m_Slots[m_CardQuality].transform.Find("mark");
                if (oldTrans)
                {
                    oldTrans.parent = m_Slots[slot].transform;
                    // z = -1 draws the mark in front of the slot. MarkAsChanged makes NGUI redraw
                    // it under its new parent.
                    oldTrans.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
                    UISprite sprite = oldTrans.GetComponent<UISprite>();
                    if (sprite)
                    {
                        sprite.MarkAsChanged();
                    }
                }
            }
            else
            {
                // The first mark is made from the atlas's sprite at index 2 and named "mark" so
                // later clicks can find it with Find.
                UISprite sprite = NGUITools.AddSprite(m_Slots[slot], m_Atlas, m_Atlas.spriteList[2].name);
                if (sprite)
                {
                    sprite.name = "mark";
                    sprite.MakePixelPerfect();
                    sprite.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
                }
            }

            m_CardQuality = slot;          
            Init(m_CardQuality, m_InstID, m_type, 0, false);
        }
        else if (m_CardQuality != -1)
        {
            Transform oldTrans = m_Slots[m_CardQuality].transform.Find("mark");
            if (oldTrans)
            {
                Destroy(oldTrans.gameObject);
            }
            m_CardQuality = -1;           
            Init(m_CardQuality, m_InstID, m_type, 0, false);
        }
    }   

	public void OnLeftArrowBtnClick()
	{
        if (m_Page > 0)
        {
            // Paging restarts DoInit with the current filter. DoInit's ShowPage then updates
            // m_Page to the new page.
            if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
            m_InitRoutine = StartCoroutine(DoInit(m_CardQuality, m_InstID, m_type, m_Page - 1, false));
        }
	}
	
	public void OnRightArrowBtnClick()
	{
        if (m_Page + 1 < m_TotalPage)
        {
            if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
            m_InitRoutine = StartCoroutine(DoInit(m_CardQuality, m_InstID, m_type, m_Page + 1, false));
        }
	}
	
	public void OnSlot0Click()
	{           
        UpdateSlotMark(0);
	}
	
	public void OnSlot1Click()
	{
        UpdateSlotMark(1);
	}

    public void OnSlot2Click()
    {
        UpdateSlotMark(2);
    }

    public void OnSlot3Click()
    {
        UpdateSlotMark(3);
    }

    public void OnSlot4Click()
    {
        UpdateSlotMark(4);         
    }

    public void OnSlot5Click()
    {
        UpdateSlotMark(5);         
    }

    public void OnReturnBtnClick()
    {
        // Level-up mode goes back to the level-up screen. Every other mode goes to the Zhuan
        // screen, and both receive m_InstID.
        if (m_type == SelectCardFromType.CardLevelup)
        {
            Globals.Instance.GUIListener.OnCardLevelupUIShow(m_InstID);
        }
        else
        {
            Globals.Instance.GUIListener.OnCardZhuanUIShow(m_InstID);
        }
    }
	
	public override void OnClose()
	{
		if (m_OnCommonUIClose != null)
		{
			m_OnCommonUIClose(true);
		}
	}

    public void OnDressBtnClick()
    {
        
    }
    
    public void OnEquipBtnClick()
    {
        Globals.Instance.GUIListener.OnEquipMaterialUIShow(EquipAndMaterialUI.EquipMaterialType.EMT_Equip);
    }

    public void OnMaterialBtnClick()
    {
        Globals.Instance.GUIListener.OnEquipMaterialUIShow(EquipAndMaterialUI.EquipMaterialType.EMT_Material);
    }

    /// <summary>
    /// A value of -1 means no quality filter. Otherwise it is the selected slot index, which the
    /// filters use as star level minus 2.
    /// </summary>
    public int m_CardQuality = -1;
    private int m_InstID = -1;
}
