/*
 * Shows the player's mail as a paged list and as a single-mail view with its rewards, and
 * UpdateLayout switches between the two windows. Init stops any running load and starts DoInit,
 * which animates the old rows away with DoClearMailList, moves status 0 mails to the front of the
 * player's mail list, updates page labels and arrow blinks in ShowPage, then builds up to
 * MAIL_PAGE rows. Swipes in Update and the return button reload pages through Init. SetContent
 * fills the single-mail view and stores the mail's id, status and reward flag, which the reward,
 * delete and MailGotten handlers read afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using myth;

public class MailUI : CommonUI
{
	public enum MailUIType
	{
		MUT_MailList,
		MUT_MailContent,
	}

	/// <summary>
	/// Rows per page: DoInit shows list entries page*MAIL_PAGE up to page*MAIL_PAGE+9, and ShowPage
	/// rounds the mail count up to whole pages.
	/// </summary>
	public const int MAIL_PAGE = 10;

	public GameObject PanelScroll;
	public GameObject DragPanel;
	public GameObject ParentWnd;
	public UIScrollBar m_ScrollBar;

	public GameObject MailListWnd;
	public GameObject MailContentWnd;
	public GameObject ItemMailPrefab;

	public UILabel TotalMailNumLabel;
	public UILabel PageLabel;
	public GameObject LeftArrow;
	public GameObject RightArrow;

	public UILabel MailTitle;
	public UILabel MailDesc;

	public GameObject[] ItemSlots;
	public UISprite BtnSprite;
	public UIAtlas MailAtlas;
	public UIButton btnGetReword;

	private UIPanel m_Panel;
	private UIDraggablePanel m_DragPanel;
	
	private int m_Page;
	/// <summary>
	/// Starts at 1 and keeps its last value when ShowPage sees zero mails, so an empty list shows
	/// "1/1" the first time.
	/// </summary>
	private int m_TotalPage = 1;
	/// <summary>
	/// Status of the mail in the content view; Init sets -1 here and 0 in m_MailID to mark that no
	/// mail is shown.
	/// </summary>
	private int m_Status = -1;
	
	private MailUIType m_MailUIType;

	/// <summary>
	/// Id of the mail in the content view; while it is 0, OnGetItemsClick and OnDeleteClick send
	/// nothing.
	/// </summary>
	private long m_MailID = 0;

	/// <summary>
	/// True when the shown mail carried a reward proto and MailGotten hasn't reported it claimed;
	/// only then does OnDeleteClick ask for confirmation.
	/// </summary>
	private bool m_bHasReward = false;

	/// <summary>
	/// Loop conditions of the blink coroutines; clearing a flag lets its loop end on its next
	/// frame.
	/// </summary>
	private bool m_bLeftArrowTwinkle = false;
	private bool m_bRightArrowTwinkle = false;
	// The page load (and the clear it waits for) and the arrow blinks under way; each is stopped
	// before the next one starts.
	private Coroutine m_InitRoutine;
	private Coroutine m_InitClearRoutine;
	private Coroutine m_LeftTwinkleRoutine;
	private Coroutine m_RightTwinkleRoutine;
	/// <summary>
	/// Touch positions of the current gesture, recorded by Update on Began and Ended.
	/// </summary>
	private Vector2 vecBegin;
	private Vector2 vecEnd;

	void Start()
	{
		// Only the x axis is stretched by the global width scale; the panel's clip width below is
		// widened by the same factor so the visible area matches.
		ParentWnd.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1.0f, 1.0f);
		PanelScroll.transform.localScale = new Vector3(Globals.Instance.WidthScale, 1.0f, 1.0f);

		m_Panel = DragPanel.GetComponent<UIPanel>();
		Vector4 clippingRegion = m_Panel.clipRange;
		clippingRegion.z *= Globals.Instance.WidthScale;
		m_Panel.clipRange = clippingRegion;

		m_DragPanel = DragPanel.GetComponent<UIDraggablePanel>();
		// Dragging gets an empty handler here, so the end of a drag triggers no page change
		// through this callback.
		m_DragPanel.onDragFinished = delegate() { };
	}

	private void Update()
	{
		// Swipes are read only while the list is shown, and only from the first touch.
		if (Input.touchCount > 0 && m_MailUIType == MailUIType.MUT_MailList)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				vecBegin = touch.position;
			} 
			else if (touch.phase == TouchPhase.Ended) 
			{
				vecEnd = touch.position;
				float fdeltax = vecEnd.x - vecBegin.x;
				float fdeltay = vecEnd.y - vecBegin.y;
				// Swipe direction as an angle in degrees, in -180..180, with 0 pointing right.
				// Example: a touch from (100,300) to (400,320) gives dx 300, dy 20, about 3.8
				// degrees and a distance near 301, so it counts as a rightward swipe and loads the
				// previous page.
				float fRadian = Mathf.Atan2(fdeltay, fdeltax);
				float fAngle = fRadian * 180.0f/Mathf.PI;
				float fDis = Mathf.Sqrt(fdeltax * fdeltax + fdeltay * fdeltay);
				// Rightward swipes longer than 200 screen pixels go back a page; leftward ones,
				// beyond 135 degrees either way, go forward. Diagonal or short swipes do nothing.
				if (fAngle < 45.0f && fAngle > -45.0f && fDis > 200.0f)
				{
					if (m_Page > 0)
					{
						// The scroll panel is reset to its origin and default clip before
						// reloading, so the new page starts at the top.
						DragPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						m_Panel.clipRange = new Vector4(0, -75, m_Panel.clipRange.z, m_Panel.clipRange.w);
						Init(m_Page - 1);
					}
				} 
				else if((fAngle < 180.0f && fAngle > 135.0f && fDis > 200.0f) || (fAngle > -180.0f && fAngle < -135.0f && fDis > 200.0f))
				{
					if (m_Page + 1 < m_TotalPage)
					{
						DragPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						m_Panel.clipRange = new Vector4(0, -75, m_Panel.clipRange.z, m_Panel.clipRange.w);
						Init(m_Page + 1);
					}
				}
			}
		}
	}

	void OnDragFinish()
	{
		// After a drag, a clip offset beyond 150 units chooses the page: positive moves forward,
		// negative moves back. Each move happens only if that page exists.
		if (m_Panel.clipRange.x > 150.0f)
		{
			if(m_Page + 1 < m_TotalPage)
			{
				DragPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				m_Panel.clipRange = new Vector4(0, -75, m_Panel.clipRange.z, m_Panel.clipRange.w);
				Init(m_Page + 1);
			}
		}
		else if(m_Panel.clipRange.x < -150.0f)
		{
			if (m_Page > 0)
			{
				DragPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				m_Panel.clipRange = new Vector4(0, -75, m_Panel.clipRange.z, m_Panel.clipRange.w);
				Init(m_Page - 1);
			}
		}
	}
	
	void UpdateLayout(MailUIType type)
	{
		// A type other than the two listed leaves both windows as they are, but it is still
		// stored.
		if (type == MailUIType.MUT_MailList)
		{			
			MailListWnd.SetActiveRecursively(true);
			MailContentWnd.SetActiveRecursively(false);
		}
		else if (type == MailUIType.MUT_MailContent)
		{
			MailListWnd.SetActiveRecursively(false);
			MailContentWnd.SetActiveRecursively(true);
		}
		
		m_MailUIType = type;
	}
	
	bool bFirst = true;

	public void Init(int page)
	{
		// The id and status reset here disable the reward and delete actions until SetContent runs
		// again.
		UpdateLayout(MailUIType.MUT_MailList);
		m_MailID = 0;
		m_Status = -1;
		// Stopping both routines keeps an earlier load from adding or deleting rows on top of the
		// new one when pages change quickly.
		if (m_InitRoutine != null) StopCoroutine(m_InitRoutine);
		if (m_InitClearRoutine != null) StopCoroutine(m_InitClearRoutine);
		m_InitRoutine = StartCoroutine(DoInit(page));
	}

	IEnumerator DoInit(int page)
	{
		// The clear routine is kept in a field so Init can stop it together with the page load.
		m_InitClearRoutine = StartCoroutine(DoClearMailList());
		yield return m_InitClearRoutine;
		yield return new WaitForSeconds(0.1f);

		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMail pm = mainPlayer.m_property.m_MailPro;

		List<MailBriefInfo> newMailList = new List<MailBriefInfo>();
		// The reorder below changes the player's mail list itself, so any later reader of
		// m_MailList sees new mails first.
		foreach(MailBriefInfo mail in pm.m_MailList)
		{
			if (mail.m_status == 0)
			{
				newMailList.Add(mail);
			}
		}
		foreach(MailBriefInfo mail in newMailList)
		{
			pm.m_MailList.Remove(mail);
		}
		// The status 0 mails go to the front as one block, in their previous order.
		pm.m_MailList.InsertRange(0, newMailList);
		int count = pm.m_MailList.Count;

		ShowPage(page, count);

		// Example: page 2 with 25 mails starts at index 20 and builds rows 20 to 24, so the last
		// page may hold fewer than MAIL_PAGE rows. A page beyond the last builds no rows.
		int beginIndex = page * MAIL_PAGE;
		int i = beginIndex;
		int j = 0;
		while (i < count && j < MAIL_PAGE)
		{
			GameObject go = Instantiate(ItemMailPrefab) as GameObject;
			go.transform.parent = PanelScroll.transform;
			
			// Rows are stacked 135 units apart going down, and each slides in from x 600 over 0.1
			// s; the 0.03 s pause staggers them.
			go.transform.localPosition = new Vector3(0.0f, -j * 135, 0.0f);
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			iTween.MoveFrom(go, iTween.Hash("x", 600, "time", 0.1f, "islocal", true));
			yield return new WaitForSeconds(0.03f);

			// fill data
			ItemActive item = go.GetComponent<ItemActive>();
			if (item != null)
			{
				item.SetMailData(pm.m_MailList[i]);
				
				// Clicking a row requests that mail's contents from the server, using the row's
				// mail id.
				item.m_OnItemMailClick = delegate(long mailID)
				{
					OnGetMailContent(mailID);
				};
			}

			i++;
			j++;
		}

		// reposition grid
		UIGrid grid = PanelScroll.GetComponent<UIGrid>();
		if ( grid != null)
			grid.repositionNow = true;
	}
	
	// left arrow twinkle
	IEnumerator DoLeftArrowTwinkle()
	{
		yield return new WaitForSeconds(0.3f);
		// Alpha falls with elapsed time to 0 and climbs back to 1, about one second each way, and
		// can pass either end by one frame's step before turning. The 0.3 s wait delays the first
		// change.
		float alpha = 1.0f;
		bool bFlag = true;
		UISprite sp = LeftArrow.GetComponent<UISprite>();
		while (m_bLeftArrowTwinkle)
		{
			if (bFlag)
			{
				alpha -= Time.deltaTime;
			}
			else
			{
				alpha += Time.deltaTime;
			}
			if (sp)
			{
				sp.alpha = alpha;
			}
			if (!bFlag)
			{
				if (alpha >= 1.0f)
				{
					bFlag = true;
				}
			}
			else
			{
				if (alpha <= 0.0f)
				{
					bFlag = false;
				}
			}
			yield return 0;
		}
		yield return 0;
	}

	// right arrow twinkle
	IEnumerator DoRightArrowTwinkle()
	{
		// Same cycle as the left arrow, driven by the right arrow's own flag.
		yield return new WaitForSeconds(0.3f);
		float alpha = 1.0f;
		bool bFlag = true;
		UISprite sp = RightArrow.GetComponent<UISprite>();
		while (m_bRightArrowTwinkle)
		{
			if (bFlag)
			{
				alpha -= Time.deltaTime;
			}
			else
			{
				alpha += Time.deltaTime;
			}
			if (sp)
			{
				sp.alpha = alpha;
			}
			if (!bFlag)
			{
				if (alpha >= 1.0f)
				{
					bFlag = true;
				}
			}
			else
			{
				if (alpha <= 0.0f)
				{
					bFlag = false;
				}
			}
			yield return 0;
		}
		yield return 0;
	}

	void ShowPage(int page, int count)
	{
		m_Page = page;
		if (count > 0)
		{
			// Rounds up: 25 mails give 3 pages, 20 give 2.
			m_TotalPage = count % MAIL_PAGE == 0 ? count / MAIL_PAGE : count / MAIL_PAGE + 1;
		}
		
		PageLabel.text = (m_Page + 1) + "/" + m_TotalPage;
		TotalMailNumLabel.text = count.ToString();
		
		// right arrow
		if (m_Page + 1 < m_TotalPage)
		{
			// Each arrow is shown and blinks only when a page exists in its direction; the old
			// blink is stopped first so only one runs per arrow.
			RightArrow.active = true;
			m_bRightArrowTwinkle = true;
			if (m_RightTwinkleRoutine != null) StopCoroutine(m_RightTwinkleRoutine);
			m_RightTwinkleRoutine = StartCoroutine(DoRightArrowTwinkle());
		}
		else
		{
			RightArrow.active = false;
			m_bRightArrowTwinkle = false;
		}
		
		// left arrow
		if (m_Page > 0)
		{
			LeftArrow.active = true;
			m_bLeftArrowTwinkle = true;
			if (m_LeftTwinkleRoutine != null) StopCoroutine(m_LeftTwinkleRoutine);
			m_LeftTwinkleRoutine = StartCoroutine(DoLeftArrowTwinkle());
		}
		else
		{
			LeftArrow.active = false;
			m_bLeftArrowTwinkle = false;
		}
	}
	
	IEnumerator DoClearMailList()
	{
		float sliderVal = m_ScrollBar.scrollValue;
		int count = PanelScroll.transform.GetChildCount();
		// The slide-out starts from the row the scroll value points at: with 10 rows and a scroll
		// value of 0.5 it starts at row 2. Fewer than five rows give a negative start, which is
		// clamped to 0.
		int beginIndex = (int)(sliderVal*(count-5));
		
		if (beginIndex < 0)
		{
			beginIndex = 0;
		}

		int i = beginIndex, j = 0;
		// At most six rows slide away to x 620; the rest are removed without animation.
		while (i < count && j < 6)
		{
			Transform t = PanelScroll.transform.GetChild(i);
			if (t)
			{
				iTween.MoveTo(t.gameObject, iTween.Hash("x", 620, "time", 0.3f, "islocal", true));
				yield return new WaitForSeconds(0.03f);
			}
			i++;
			j++;
		}

		yield return new WaitForSeconds(0.1f);
		// Removal covers every row counted at the start, including rows that were not animated.
		for (i = 0; i < count; i++)
		{
			Transform t = PanelScroll.transform.GetChild(i);
			if (t)
			{
				Destroy(t.gameObject);
			}
		}
	}
	
	void ClearContent()
	{
		// The first four slots lose their icon and number text before new rewards are placed from
		// slot 0 upward.
		for (int a = 0; a < 4; a++)
		{
			Transform t = ItemSlots[a].transform.FindChild("Icon");
			if (t)
			{
				// DestroyImmediate removes the old icon at once, so it is gone before new icons
				// are parented to the same slots in the same call.
				DestroyImmediate(t.gameObject);
			}
			
			UILabel numLabel = ItemSlots[a].GetComponentInChildren<UILabel>();
			if (numLabel)
			{
				numLabel.text = string.Empty;
			}
		}
	}
	
	void OnMailRewardShow(RewardProto info)
	{
		ClearContent();
		
		if (info != null)
		{
			// Report fields: index 0 collects item ids and index 3 card ids, each as "id:1_",
			// while index 1 and 2 hold the gold and silver amounts. Example: items 7 and 9 give
			// "7:1_9:1_". Index 1 starts empty; the others stay null unless filled.
			string[] ids = new string[4];
			ids[1] = string.Empty;

			int count = info.items.Count;
			int slotIndex = 0;
			int itemsCount = 0;
			for (int index = 0; index < count; index++)
			{
				RewardItemProto item = info.items[index];
				
				string strIcon = string.Empty;
				// Only card and item entries get an icon name; other types keep an empty name and
				// are still passed to GetHeadIcon.
				if ((int)RewardItemType.RIT_Card == item.type)
				{
					// card
					CardData card = Globals.Instance.CardManager.GetCardData(item.id);
					if (card != null)
					{
						strIcon = card.m_CardIcon;
						ids[3] += item.id.ToString() + ":1_";
					}
				}
				else if ((int)RewardItemType.RIT_Item == item.type)
				{
					// item
					ItemData itemData = Globals.Instance.ItemManager.GetItemData(item.id);
					if (itemData != null)
					{
						strIcon = itemData.m_ItemIcon;
						ids[0] += item.id.ToString() + ":1_";
					}
				}
				
				// Cards pass their level to the icon; everything else passes -1.
				GameObject go = Globals.Instance.IconManager.GetHeadIcon(strIcon, (item.type == (int)RewardItemType.RIT_Card ? item.level : -1));
				if (go != null)
				{
					go.name = "Icon";
					
					// slotIndex counts up from zero and indexes ItemSlots, so the number of rewards
					// shown is bounded by the slot array length.
					go.transform.parent = ItemSlots[slotIndex].transform;
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					UILabel numLabel = ItemSlots[slotIndex].GetComponentInChildren<UILabel>();
					// Item slots show the item's count, and card slots always show 1.
					int num = item.type == (int)RewardItemType.RIT_Item ? item.num : 1;
					numLabel.text = "[fff000]"+ num;
				}
				slotIndex++;
				itemsCount++;

				// The fifth shown reward ends the display: the report is sent, the button's parent
				// is shown, and the remaining rewards are skipped.
				if (itemsCount==5)
				{
					Globals.Instance.DataAnalysisManager.CollectReadMailReward(ids);
					BtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
					return;
				}
			}
			
			// gold
			if (info.gold > 0)
			{
				ids[1] = info.gold.ToString();
				GameObject go = Globals.Instance.IconManager.GetHeadIcon("Item_gold");
				if (go != null)
				{
					go.name = "Icon";
					
					go.transform.parent = ItemSlots[slotIndex].transform;
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					// For gold and the later rewards, slotIndex and the count advance only when an
					// icon was created. Item and card rewards advance even when no icon exists.
					UILabel numLabel = go.transform.parent.GetComponentInChildren<UILabel>();
					numLabel.text = "[fff000]" + info.gold;
					slotIndex++;
					itemsCount++;

					if (itemsCount==5)
					{
						Globals.Instance.DataAnalysisManager.CollectReadMailReward(ids);
						BtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
						return;
					}
				}
			}
			
			// silver
			if (info.silver > 0)
			{
				ids[2] = info.silver.ToString();
				GameObject go = Globals.Instance.IconManager.GetHeadIcon("Item_silver");
				if (go != null)
				{
					go.name = "Icon";
					
					go.transform.parent = ItemSlots[slotIndex].transform;
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					UILabel numLabel = go.transform.parent.GetComponentInChildren<UILabel>();
					numLabel.text = "[fff000]" + info.silver;
					slotIndex++;
					itemsCount++;

					if (itemsCount==5)
					{
						Globals.Instance.DataAnalysisManager.CollectReadMailReward(ids);
						BtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
						return;
					}
				}
			}
			
			// exp
			if (info.experience > 0)
			{
				GameObject go = Globals.Instance.IconManager.GetHeadIcon("Item_exp");
				if (go != null)
				{
					go.name = "Icon";
					
					go.transform.parent = ItemSlots[slotIndex].transform;
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					UILabel numLabel = go.transform.parent.GetComponentInChildren<UILabel>();
					numLabel.text = "[fff000]" + info.experience;
					slotIndex++;
					itemsCount++;

					if (itemsCount==5)
					{
						Globals.Instance.DataAnalysisManager.CollectReadMailReward(ids);
						BtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
						return;
					}
				}
			}
			
			// energy
			if ( info.energy > 0)
			{
				GameObject go = Globals.Instance.IconManager.GetHeadIcon("Item_energy");
				if (go != null)
				{
					go.name = "Icon";
					
					go.transform.parent = ItemSlots[slotIndex].transform;
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					UILabel numLabel = go.transform.parent.GetComponentInChildren<UILabel>();
					numLabel.text = "[fff000]" + info.energy;
					slotIndex++;
					itemsCount++;

					if (itemsCount==5)
					{
						Globals.Instance.DataAnalysisManager.CollectReadMailReward(ids);
						BtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
						return;
					}
				}
			}
			
			// Reached when fewer than five rewards were shown; the report is sent with whatever
			// ids were collected.
			Globals.Instance.DataAnalysisManager.CollectReadMailReward(ids);
			BtnSprite.transform.parent.gameObject.SetActiveRecursively(true);
		}
		else
		{
			// A mail without a reward proto hides the button's parent and sends no report.
			BtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void SetContent(MailProto info)
	{
		StartCoroutine(DoSetContent(info));
	}
	
	IEnumerator DoSetContent(MailProto info)
	{
		// The content window is shown before the list rows are animated away, and the text is
		// filled only after they are gone.
		UpdateLayout(MailUIType.MUT_MailContent);
		
		yield return StartCoroutine(DoClearMailList());
		
		MailTitle.text = info.content.title;
		MailDesc.text = info.content.description;
		BoxCollider bc = MailDesc.GetComponent<BoxCollider>();
		if (bc == null)
		{
			bc = MailDesc.gameObject.AddComponent<BoxCollider>();
		}
		// The description gets a box collider of fixed size, added first if it is missing.
		bc.center = new Vector3(9, -14, 1);
		bc.size = new Vector3(19, 26, 0);
		OnMailRewardShow(info.content.reward);

		// Runs after the reward display, so its choice for btnGetReword is the one that stands.
		fixBugHideGetRewardBtn(info.content.reward);
		
		//status: 0-new 1-read 2-got items
		if (info.status == 2)
		{
			// Claimed mails (status 2) get sprite entry 6 and a disabled button, the same state
			// MailGotten sets; other mails get entry 9 and an enabled button.
			BtnSprite.spriteName = MailAtlas.spriteList[6].name;
			
			UIButton btn = BtnSprite.transform.parent.GetComponent<UIButton>();
			if (btn)
			{
				btn.isEnabled = false;
			}
		}
		else
		{
			BtnSprite.spriteName = MailAtlas.spriteList[9].name;
			
			UIButton btn = BtnSprite.transform.parent.GetComponent<UIButton>();
			if (btn)
			{
				btn.isEnabled = true;
			}
		}
		
		// while new-->read, store mailID and has reward
		m_MailID = info.mailId;
		m_Status = info.status;
		// Any reward proto counts, even one with nothing in it.
		m_bHasReward = info.content.reward == null ? false : true;
	}
	
	public void MailGotten(long mailID)
	{
		// Ignored unless the id matches the mail in the content view. Only the reward flag changes
		// here; m_Status keeps its value.
		if (m_MailID == mailID)
		{
			BtnSprite.spriteName = MailAtlas.spriteList[6].name;
			
			UIButton btn = BtnSprite.transform.parent.GetComponent<UIButton>();
			if (btn)
			{
				btn.isEnabled = false;
			}

			Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.ReadMail);
			
			m_bHasReward = false;
		}
	}
	
	public void OnGetMailContent(long mailID)
	{
		NetSender.Instance.SendMailGetInfo(mailID);
	}

	public void OnGetItemsClick()
	{
		// Status 2 means the reward was already claimed, and id 0 means no mail is shown.
		if (m_Status != 2 && m_MailID != 0)
		{
			NetSender.Instance.SendMailGetReward(m_MailID);
		}
	}
	
	public void OnDeleteClick()
	{
		if (m_Status == 1 && m_bHasReward)
		{
			Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.MailRemove);
			// The confirm handler reads m_MailID when it is pressed, not when the tip opened.
			Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = delegate()
			{
				if (m_MailID != 0)
				{
					NetSender.Instance.SendMailRemove(m_MailID);
				}
			};			
		}
		else
		{
			// Any other status, or a mail with no reward left, is removed without a prompt.
			if (m_MailID != 0)
			{
				NetSender.Instance.SendMailRemove(m_MailID);
			}
		}
	}
	
	public void OnReturnBtnClick()
	{
		// In the list, the button leaves to the main page; in the content view, it reloads the
		// page the list was on.
		if (m_MailUIType == MailUIType.MUT_MailList)
		{
			Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
		}
		else if (m_MailUIType == MailUIType.MUT_MailContent)
		{
			Init(m_Page);
		}
	}

	public override void OnClose()
	{
		// The close callback gets true only after the rows have slid away and been destroyed.
		StartCoroutine(DoOnClose());
	}
	
	IEnumerator DoOnClose()
	{
		yield return StartCoroutine(DoClearMailList());
		if (m_OnCommonUIClose != null)
		{
			m_OnCommonUIClose(true);
		}
	}

	private void fixBugHideGetRewardBtn(RewardProto info)
	{
		// Hides btnGetReword when there is no reward, or when every amount is zero and the item
		// list is empty; otherwise it is shown.
		if (info == null
		    || (info.energy == 0
		    && info.experience == 0
		    && info.gold == 0
		    && info.silver == 0
		    && info.items.Count == 0)
		    )
		{
			btnGetReword.gameObject.active = false;
		}
		else
		{
			btnGetReword.gameObject.active = true;
		}
	}
}
