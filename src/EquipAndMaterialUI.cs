/*
 * Shows the main player's items in pages of 20, either type 4 items in equip mode or type 2 and 3
 * items in material mode. Init rebuilds SortItemList from the player's item dictionary and
 * refreshes the labels. It then starts the DoInit coroutine, which clears the old rows and
 * instantiates one prefab per entry on the page. Arrow buttons, horizontal swipes and drag ends
 * change the page, and each stops the running rebuild before starting another. Start registers the
 * panel as an observer of the main player, and Refresh reruns Init at page 0 for notification ids
 * that depend on the mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class EquipAndMaterialUI : CommonUI, IObserver
{
	public enum EquipMaterialType
	{
		EMT_Equip,
		EMT_Material,
	}
	
	public GameObject PanelScrollList;
	public GameObject DragPanel;
    public GameObject ParentWnd;
	public UIScrollBar m_ScrollBar;
	public GameObject ItemEquipPrefab;
	public GameObject ItemMaterialPrefab;
	public GameObject TopBtnGroup;
	public UILabel TotalCardNumLabel;
	public UILabel PageLabel;
    public UIButton LeftArrowBtn;
    public UIButton RightArrowBtn;
	public UIAtlas m_Atlas;
	UIPanel m_Panel;
	UIDraggablePanel m_DragPanel;
	
	private int m_InstID = -1;
	/// <summary>
	/// Zero-based; ShowPage clamps it to at most m_TotalPage - 1.
	/// </summary>
	private int m_Page = 0;
	/// <summary>
	/// Never below 1, even with no items.
	/// </summary>
	private int m_TotalPage = 1;
	private Coroutine m_InitRoutine;	// the page rebuild under way, stopped before the next starts
	public EquipMaterialType m_type;
	/// <summary>
	/// Filled by Init and read by index in DoInit; page p covers indices p*20 through p*20+19.
	/// </summary>
	List<ItemInfo> SortItemList = new List<ItemInfo>();
	void Start ()
	{
		Actor agent = Globals.Instance.PlayerManager.GetMainPlayer();
        agent.Register(this);
	}

	public ObserverType GetType()
	{
		return ObserverType.OT_EquipMaterialUI;
	}
	
	public void Refresh(IObservable obs, int id)
	{
		// Only ids relevant to the current mode trigger a rebuild, and the rebuild always returns
		// to the first page.
		if(m_type == EquipMaterialType.EMT_Equip)
		{
			if(id == 4)
			{
				Init(EquipMaterialType.EMT_Equip, 0);
			}
		}
		else if(m_type == EquipMaterialType.EMT_Material)
		{
			if(id == 2 || id == 3)
			{
				Init(EquipMaterialType.EMT_Material, 0);
			}
		}
	}
	
    /// <summary>
    /// Screen positions where the first touch began and ended, used to detect a swipe.
    /// </summary>
    Vector2 vecBegin;
    Vector2 vecEnd;
    void Update ()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                vecBegin = touch.position;
            }
            if (touch.phase == TouchPhase.Ended)
            {
                vecEnd = touch.position;
                float dx = vecEnd.x - vecBegin.x;
                float dy = vecEnd.y - vecBegin.y;
                // Swipe angle in degrees within (-180, 180]. A swipe within 45 degrees of
                // rightward and longer than 200 pixels goes back a page; one within 45 degrees of
                // leftward goes forward. For example, dx = -300 and dy = 50 give about 170.5
                // degrees and a distance of about 304, so the next page opens.
                float rad = Mathf.Atan2(dy, dx);
                float deg = rad * 180 / Mathf.PI;
                float dis = Mathf.Sqrt(dx * dx + dy * dy);
                if (deg < 45 && deg > -45 && dis > 200)
                {
                    OnLeftArrowBtnClick();
                }
                else if ((deg < 180 && deg > 135 && dis > 200) || (deg > -180 && deg < -135 && dis > 200))
                {
                    OnRightArrowBtnClick();
                }
            }
        }
    }

    void OnDragFinish()
    {
        Utility.DebugLog("OnDragFinish clipRange.x:" + m_Panel.clipRange.x, this);
        // A drag that leaves the clip offset beyond +100 moves forward a page, and one beyond -100
        // moves back.
        if (m_Panel.clipRange.x > 100)
        {
            OnRightArrowBtnClick();
        }
        else if (m_Panel.clipRange.x < -100)
        {
            OnLeftArrowBtnClick();
        }
    }
	
	IEnumerator ClearPanelList()
	{
		float sliderVal = m_ScrollBar.scrollValue;
		
		int count = PanelScrollList.transform.GetChildCount();
		for(int i = 0; i < count; ++i)
		{
			Transform t = PanelScrollList.transform.GetChild(i);
			// The "Item0" child is kept. Destroy takes effect only at the end of the frame, so
			// indexing by position stays valid during the loop, and the one-frame yield lets the
			// rows vanish before the rebuild.
			if(t && t.name != "Item0")
			{
				Destroy(t.gameObject);
			}
		}
		
		if(m_DragPanel != null)
		{
			m_DragPanel.Momentum = Vector3.zero;
		}
		yield return 0;
	}
	
	void ResetPanel()
	{
		UIPanel panel = DragPanel.GetComponent<UIPanel>();
		if(panel != null)
		{
			// Moves the clip back to offset (0, -82) while keeping its size, so the list shows
			// from the top again.
			panel.clipRange = new Vector4(0, -82, panel.clipRange.z, panel.clipRange.w);
		}
		DragPanel.transform.localPosition = new Vector3(0, 0, 0);
		
		if(m_DragPanel != null)
		{
			m_DragPanel.Momentum = Vector3.zero;
		}
		
		m_ScrollBar.scrollValue = 0f;
	}
	
	IEnumerator DoInit(int page)
	{
		yield return StartCoroutine(ClearPanelList());
		ResetPanel();
			
		int count = SortItemList.Count;
		// This call sets m_Page for the arrow and swipe paths, which reach DoInit without going
		// through Init.
		ShowPage(page, count);
		UIDraggablePanel dpanel = DragPanel.GetComponent<UIDraggablePanel>();
		if(dpanel != null)
		{
			// Restriction stays off while rows slide in and is switched on again after the last
			// one.
			dpanel.restrictWithinPanel = false;
		}
		int index = 0;
		// Example: page 1 with 27 items runs i from 20 to 26, giving 7 rows.
		for(int i = page * 20, j = 0; i < count && j < 20; ++i, ++j)
		{
			GameObject go = null;
			if(m_type == EquipMaterialType.EMT_Equip)
			{
				go = Instantiate(ItemEquipPrefab) as GameObject;
			}
			else if(m_type == EquipMaterialType.EMT_Material)
			{
				go = Instantiate(ItemMaterialPrefab) as GameObject;
			}
			if(go)
			{
				go.transform.parent = PanelScrollList.transform;
				// Rows are stacked 135 units apart going down; index counts only the rows actually
				// created.
				go.transform.localPosition = new Vector3(0, (-index) * 135, 0);
				go.transform.localScale = new Vector3(1, 1, 1);
				// Each row slides in from local x = 600 over 0.1 s, and the 0.03 s wait staggers
				// the rows; data is set after the wait.
				iTween.MoveFrom(go, iTween.Hash("x",600, "time", 0.1f, "islocal", true));
				yield return new WaitForSeconds(0.03f);
				if(m_type == EquipMaterialType.EMT_Equip)
				{
					ItemEquip ie = go.GetComponent<ItemEquip>();
					ie.SetData(SortItemList[i]);
				}
				else if(m_type == EquipMaterialType.EMT_Material)
				{
					ItemEquipDebris ied = go.GetComponent<ItemEquipDebris>();
					ItemData data = Globals.Instance.ItemManager.GetItemData(SortItemList[i].m_ItemID);
					// Type 2 entries use the ItemEquipDebris display mode and type 3 entries use
					// ItemEquipMerail.
					if(data.m_typeData.m_itemType == 2)
					{
						ied.SetData(ItemEquipDebris.ItemEquipDebirsType.ItemEquipDebris, SortItemList[i]);
					}
					else if(data.m_typeData.m_itemType == 3)
					{
						ied.SetData(ItemEquipDebris.ItemEquipDebirsType.ItemEquipMerail, SortItemList[i]);
					}
				}
				index++;
			}			
		}
		yield return new WaitForSeconds(0.03f);
		if(dpanel != null)
		{
			dpanel.restrictWithinPanel = true;
		}
		UIGrid grid = PanelScrollList.GetComponent<UIGrid>();
		if(grid != null)
		{
			// Asks the grid to lay the new rows out again.
			grid.repositionNow = true;
		}
	}
	
	public void Init(EquipMaterialType emt, int page)
	{
        m_type = emt;
		Actor agent = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain main = agent.m_property.m_mainPro;
		ItemManager itemMan = Globals.Instance.ItemManager;
				
		// sort items 
		SortItemList.Clear();
		List<ItemInfo> fullList = new List<ItemInfo>();
		foreach(KeyValuePair<int, ItemInfo> kv in main.m_Items)
		{
			// Entries whose item ID has no item data are skipped.
			ItemData item = itemMan.GetItemData(kv.Value.m_ItemID);
			if(item == null)
			{
				continue;
			}
			if(m_type == EquipMaterialType.EMT_Equip && item.m_typeData.m_itemType == 4)
			{
				fullList.Add(kv.Value);
			}
			else if(m_type == EquipMaterialType.EMT_Material)
			{
				if(item.m_typeData.m_itemType == 2 || item.m_typeData.m_itemType == 3)
				{
					fullList.Add(kv.Value);
				}
			}
		}
		if(m_type == EquipMaterialType.EMT_Equip)
		{
			// Equip mode keeps the dictionary's enumeration order without sorting.
			SortItemList.AddRange(fullList);
		}
		else if(m_type == EquipMaterialType.EMT_Material)
		{
			fullList.Sort(new CompareByEquipMaterial());
			fullList.Reverse();
			SortItemList.AddRange(fullList);
		}
		

	
		// show page
		ShowPage(page, SortItemList.Count);
		
		// Stops any rebuild already running so that two coroutines never add rows to the list at
		// the same time.
		if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
		m_InitRoutine = StartCoroutine(DoInit(page));
	}

	void ShowPage(int page, int count)
	{
		Actor agent = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain main = agent.m_property.m_mainPro;
		
		m_Page = page;
		
		if(count > 0)
		{
			// Ceiling division: 41 items give 3 pages and 40 give 2.
			m_TotalPage = (count % 20 == 0) ? (count / 20) : (count / 20 + 1);
		}
		else
		{
			m_TotalPage = 1;
		}
		
		// Pulls the page back when the list has shrunk below it, for example after items are used
		// up.
		if(m_Page > m_TotalPage - 1)
		{
			m_Page = m_TotalPage - 1;
		}
		String strCount = count.ToString();
		LevelData levelData = Globals.Instance.LevelManager.GetLevelData(main.m_level - 1);
		VipData CurVip ;
		CurVip = Globals.Instance.OtherDataManager.GetVipData(main.m_VipInfo.level);
		if(CurVip != null)
		{
			// Shows "count/capacity", where capacity is the VIP slot count plus the base slots for
			// the player's level; without VIP data only the count is shown.
			strCount =strCount +"/"+ (CurVip.m_MaxSlot+levelData.baseSlots);	
		}
		PageLabel.text = (m_Page + 1) + "/" + m_TotalPage;
		TotalCardNumLabel.text = strCount;
		
		// update left and right button
		if(m_Page > 0) { LeftArrowBtn.gameObject.SetActiveRecursively(true); }
		else { LeftArrowBtn.gameObject.SetActiveRecursively(false); }
		
		// Each arrow is visible only when a page exists in its direction.
		if(m_Page + 1 < m_TotalPage) { RightArrowBtn.gameObject.SetActiveRecursively(true); }
		else { RightArrowBtn.gameObject.SetActiveRecursively(false); }
		
	}
	
	public void OnLeftArrowBtnClick()
	{
		if(m_Page > 0)
		{
			if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
			m_InitRoutine = StartCoroutine(DoInit(m_Page - 1));
		}
	}
	
	public void OnRightArrowBtnClick()
	{
		if(m_Page + 1 < m_TotalPage)
		{
			if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
			m_InitRoutine = StartCoroutine(DoInit(m_Page + 1));
		}
	}
    public override void OnClose()
    {
        if (m_OnCommonUIClose != null)
        {
            // Passes true to whatever close callback the base class holds.
            m_OnCommonUIClose(true);
        }
    }
	
	public void OnDressBtnClick()
	{
        Globals.Instance.GUIListener.OnSelectCardLevelupUIShow(-1, -1, SelectCardLevelupUI.SelectCardFromType.CardEquip, false);
	}
	
	public void OnEquipBtnClick()
	{
		// Switching tabs rebuilds only when the mode actually changes.
		if(m_type != EquipMaterialType.EMT_Equip)
		{
			Init(EquipMaterialType.EMT_Equip, 0);
		}
	}
	
	public void OnMaterialBtnClick()
	{
		if(m_type != EquipMaterialType.EMT_Material)
		{
			Init(EquipMaterialType.EMT_Material, 0);
		}
	}
}
