/*
 * Builds and tears down a scrolling list of card-draw entries. Init resets the three tab buttons
 * and starts DoInit, which adds one ItemDrawCard per activity (sorted with CompareDrawCard) and
 * then one per remaining card bag (sorted with CompareCardBag), creating them 0.03 s apart. When
 * the list is done, DoInit turns panel bounds back on, asks the grid to reposition and, after 0.5
 * s, clears the shared GUIListener.BtnFuncLocked flag. Each item's draw callback goes to
 * OnDrawCard, which records the chosen bag and type on the main player's card property. Closing
 * slides every item out, destroys them and then shows the main page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrawCardUI : CommonUI
{
	public GameObject PanelScrollList;
	public GameObject DraggablePanel;
	public GameObject ItemDrawCardPrefab;
	public GameObject ParentWnd;
	
	public UIScrollBar m_ScrollBar;
    /// <summary>
    /// Init indexes entries 0 to 2, so this list needs at least three buttons; only the second is
    /// left pressed.
    /// </summary>
    public List<ImageButtonController> m_BtnGroup = new List<ImageButtonController>();

	// Use this for initialization
	void Start ()
	{
		// Only the x axis is stretched by WidthScale, so the window widens while keeping its
		// height.
		ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1, 1);
		PanelScrollList.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1, 1);
		UIPanel panel = DraggablePanel.GetComponent<UIPanel>();
		Vector4 range = panel.clipRange;
		// clipRange.z is the clip width; scaling it keeps the visible area as wide as the
		// stretched list, e.g. 800 with WidthScale 1.2 becomes 960.
		range.z *= Globals.Instance.WidthScale;
		panel.clipRange = range;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Slides each child out to local x 620, one every 0.03 s, and then destroys them all. Unity
	/// defers Destroy to the end of the frame, so GetChild(i) in the second loop still finds the
	/// same children at the same indexes.
	/// </summary>
	IEnumerator DoClearPanelList()
	{
		int count = PanelScrollList.transform.GetChildCount();
		for(int i = 0; i < count; ++i)
		{
			Transform t = PanelScrollList.transform.GetChild(i);	
			if(t)
			{
				iTween.MoveTo(t.gameObject, iTween.Hash("x", 620, "time", 0.3f, "islocal", true));
				yield return new WaitForSeconds(0.03f);
			}
		}
		for(int i = 0; i < count; ++i)
		{
			Transform t = PanelScrollList.transform.GetChild(i);
			if(t)
			{
				GameObject.Destroy(t.gameObject);
			}
		}
	}
	
	public void Init(myth.CardDrawActivitiesProto info, bool bNewGuide)
	{
        //重置按钮状态
        m_BtnGroup[0].isPressed = false;
        m_BtnGroup[1].isPressed = true;
        m_BtnGroup[2].isPressed = false;

        // Items are added over several frames, so the list fills after Init has returned.
        StartCoroutine(DoInit(info, bNewGuide));
	}
	
	IEnumerator DoInit(myth.CardDrawActivitiesProto info, bool bNewGuide)
	{
		CardManager cMgr = Globals.Instance.CardManager;
		UIDraggablePanel dpanel = DraggablePanel.GetComponent<UIDraggablePanel>();
		if(dpanel != null)
		{
			// Bounds are not enforced while rows are added one at a time; they are switched back
			// on after the last row.
			dpanel.restrictWithinPanel = false;
		}
		List<int> activityBagIDs = new List<int>();
		int index = 0;
		if(info != null)
        {
            List<CardDrawActivityInfo> actvitiyList = new List<CardDrawActivityInfo>();
            int activityCount = info.cardDrawActivities.Count;
			for(int i = 0; i < activityCount; ++i)
			{
                CardDrawActivityInfo activityInfo = new CardDrawActivityInfo();
                activityInfo.SetActivityInfo(info.cardDrawActivities[i]);
                actvitiyList.Add(activityInfo);
			}

            if(actvitiyList.Count > 0)
            {
                actvitiyList.Sort(new CompareDrawCard());
            }

            // This loops over activityCount, which matches actvitiyList.Count because each proto entry
            // adds exactly one item.
            for(int i = 0; i < activityCount; ++i)
            {
                activityBagIDs.Add(actvitiyList[i].cardDrawID);
                FillData(actvitiyList[i].cardDrawID, actvitiyList[i], index, bNewGuide);
                index++;
                yield return new WaitForSeconds(0.03f);
            }
		}
		List<CardBagData> cardBagDatas = cMgr.m_CardBagDatas;
		// Bags are listed after all activities, in CompareCardBag order.
		cardBagDatas.Sort(new CompareCardBag());
		int count = cardBagDatas.Count;
		for(int i = 0; i < count; ++i)
		{
			// A bag already shown as an activity is skipped, so each bag ID appears once; index
			// only grows for rows actually added, leaving no gaps.
			if(activityBagIDs.Contains(cardBagDatas[i].m_ID))
			{
				continue;
			}
			FillData(cardBagDatas[i].m_ID, null, index, bNewGuide);
			yield return new WaitForSeconds(0.03f);
			index++;
		}
		if(dpanel != null)
		{
			dpanel.restrictWithinPanel = true;
		}
		
		UIGrid grid = PanelScrollList.GetComponent<UIGrid>();
		if(grid)
		{
			// Lets the grid lay the rows out again after the manual positions set in FillData.
			grid.repositionNow = true;
		}
		if(bNewGuide)
		{
			StartCoroutine(OnNewGuideScrollBarSet());
		}
		yield return new WaitForSeconds(0.5f);
		// Releases the button lock that FuncBtn handlers set before opening a page.
		Globals.Instance.GUIListener.BtnFuncLocked = false;
	}

	IEnumerator OnNewGuideScrollBarSet()
	{
		yield return new WaitForSeconds(0.1f);

		m_ScrollBar.scrollValue = 0f;
	}
	
	void FillData(int cardDrawID, CardDrawActivityInfo info, int index, bool bNewGuide)
	{
        CardManager cMgr = Globals.Instance.CardManager;
		GameObject go = (GameObject)Object.Instantiate(ItemDrawCardPrefab);
		if(go)
		{
			go.transform.parent = PanelScrollList.transform;
			// Rows stack downward 230 units apart, e.g. index 3 sits at y = -690.
			go.transform.localPosition = new Vector3(0, -index * 230, 0);
			go.transform.localScale = new Vector3(1,1,1);
			if(!bNewGuide)
			{
				// In guide mode rows appear in place; otherwise each slides in from local x 600.
				iTween.MoveFrom(go, iTween.Hash("x", 600, "time", 0.1f, "islocal", true));
			}
			CardBagData bData = cMgr.GetCardBagData(cardDrawID);
			// With no bag data the row stays in the list but gets neither data nor a draw
			// callback.
			if(bData != null)
			{
				ItemDrawCard it = go.GetComponent<ItemDrawCard>();
				if(it)
				{
					it.SetData(bData, info);
					it.m_OnDrawCard = delegate(int id, int type)
					{
						OnDrawCard(id, type);
					};
				}
			}
		}
	}
	
	public void OnDrawCard(int id, int type)
	{
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyCard pp = mainPlayer.m_property.m_CardPro;
		// Only stores the choice on the player's card property; nothing is sent from here.
		pp.m_CardBagID = id;
		pp.m_CardType = type;
	}
	
	IEnumerator DoClose()
	{
		// Waits for the slide-out and destroy pass to finish before switching to the main page.
		yield return StartCoroutine(DoClearPanelList());
		Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
	}
	
	public void OnReturnBtnClick()
	{
		StartCoroutine(DoClose());
	}

    public override void OnClose()
    {
        if(m_OnCommonUIClose != null)
        {
            // Passes true to whoever registered for the close event.
            m_OnCommonUIClose(true);
        }
    }

    public void OnVipBtnClick()
    {
        Globals.Instance.GUIListener.OnShopUIShow();
	}

    public void OnRewardBtnClick()
    {
        StartCoroutine(DoOnVipGiftBtnClick());
	}

    IEnumerator DoOnVipGiftBtnClick()
    {
        Globals.Instance.GUIListener.OnActiveUIShow(null, false);

        // Polls once per frame until OnActiveUIShow has produced activeUI, then opens its VIP gift
        // view.
        while (true)
        {
            if (Globals.Instance.GUIListener.activeUI != null)
            {
                Globals.Instance.GUIListener.activeUI.InitVipGift();

                break;
            }

            yield return 0;
        }
	}
}
