/*
 * Fills one selectable card row and reports checkbox toggles. SetData shows name and level, each
 * required item's icon and halved count, and a touchable, draggable head icon. States 0 and 1 gray
 * the row and hide the checkbox, and any other state enables it. It also adds a group flag and
 * transform-level sprites, which fade endlessly for positive values, and OnClick flips the
 * checkbox and notifies m_OnCardSelect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemExplodeCardInfo : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel PriceLabel;
	public UILabel LevelLabel;
	public UILabel TipsLabel;

	public GameObject FlagSlot;
	public GameObject IconSlot;
	public GameObject TransformSlot;
	public GameObject ItemIconSlot;
	public UILabel YouCanGetlabel;

	public  UIImageButton Background;
	public	UICheckbox checkBox;

	public  UIAtlas m_Atlas;
	public  UIAtlas m_MainPageAtlas;

	//回调相关数据
	public delegate void OnCardSelect(int instID, bool bAdd, int itemid, int itemprice);
	public OnCardSelect m_OnCardSelect = null;
	
	private int m_CardInstID = -1;
	/// <summary>
	/// Holds the halved amount of the last need item, which the callback reports as its price.
	/// </summary>
	private int m_CardPrice = 0;
	private int m_CardExplodeItemID = 0;
	/// <summary>
	/// Cleared for states 0 and 1, which makes OnClick ignore clicks.
	/// </summary>
	private bool m_IsEnable = true;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public	void	SetData(CardData cd, int level, int instID, int state, bool bSelect, int cardDiamondLevel = 0)
	{
		NameLabel.text = cd.m_CardName;
	
		YouCanGetlabel.text = Globals.Instance.LangManager.GetString(216);
		
		// E.g. base 100, level 3 and factor 20 give 160, and this is overwritten below whenever
		// m_NeedItems has an entry.
		int price = cd.m_BasePrice + level * cd.m_PriceFactor;
		PriceLabel.text = price.ToString();

		LevelLabel.text = level.ToString();

		// Every entry overwrites the amount, item ID and label, so the last one wins, and each
		// entry with item data adds another icon to ItemIconSlot.
		foreach (KeyValuePair<int, int> it in cd.m_NeedItems)
		{
			ItemData item = Globals.Instance.ItemManager.GetItemData(it.Key);
			if(item != null)
			{
				GameObject ItemIcon = Globals.Instance.IconManager.GetHeadIcon(item.m_ItemIcon, -1, 0);
				ItemIcon.name = "ItemIcon";
				ItemIcon.transform.parent = this.ItemIconSlot.transform;
				ItemIcon.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				this.ItemIconSlot.transform.localScale = new Vector3(0.3f, 0.3f, 1.0f);
			}

			// Half the count, truncated, so 5 gives 2 and 1 gives 0.
			int itemNum = (int)(it.Value * 0.5f);
			m_CardPrice = itemNum;
			PriceLabel.text = "X " + itemNum;
			m_CardExplodeItemID = it.Key;
		}
		
		GameObject CardHeadIcon = Globals.Instance.IconManager.GetHeadIcon(
					cd.m_CardIcon, cd.m_StarLevel, cardDiamondLevel);
		if (CardHeadIcon != null)
		{
			CardHeadIcon.transform.parent = IconSlot.transform;
			CardHeadIcon.transform.localPosition = new Vector3(0,0,0);
			
			UISprite sp = CardHeadIcon.GetComponent<UISprite>();
			if (sp != null)
			{
				sp.MakePixelPerfect();
			}
			
			BoxCollider bc = CardHeadIcon.AddComponent<BoxCollider>();
			if(bc)
			{
				bc.size = new Vector3(1f, 1f, 1f);
			}
			CardHeadIcon.AddComponent<UIDragPanelContents>();
			
			CardHeadInfo chi = CardHeadIcon.AddComponent<CardHeadInfo>();
			
			if (chi != null)
			{
				chi.m_HeadIcon = string.Empty;
				chi.m_CardID = cd.m_CardID;
				chi.m_Level = level;
			}	
		}

		// show state
		if ( 0 == state ) // 已上阵
		{
			// States 0 and 1 differ only in the red tip text, and any other value leaves the row
			// selectable.
			checkBox.gameObject.active = false;
			checkBox.gameObject.SetActiveRecursively(false);
			
			EnabelBackground(false);
			
			TipsLabel.text = "[ff0000]" + Globals.Instance.LangManager.GetString(60);
		} 
		else if (1 == state) // 已锁定
		{
			checkBox.gameObject.active = false;
			checkBox.gameObject.SetActiveRecursively(false);
			
			EnabelBackground(false);
			
			TipsLabel.text = "[ff0000]" + Globals.Instance.LangManager.GetString(85);
		}
		else//选中状态
		{
			checkBox.gameObject.active = true;
			checkBox.gameObject.SetActiveRecursively(true);
			
			EnabelBackground(true);
			
			TipsLabel.text = string.Empty;
			
			if (!bSelect)
			{
					checkBox.isChecked = false;
			}
			else
			{
					checkBox.isChecked = true;
			}
		}

		// show flag icon
		OnFlagIconShow(cd.m_GroupID);
		
		// show transform level
		ShowTransformLevel( cd.m_ZhuanVal );
		// Do transform twinkle
		if(cd.m_ZhuanVal > 0)
		{
			// The coroutine never ends by itself and stops only when this object is disabled or
			// destroyed.
			StartCoroutine( DoTransformLevelTwinkle() );
		}
		
		m_CardInstID = instID;
	}

	private	void	EnabelBackground(bool isEnable)
	{
		m_IsEnable = isEnable;

		// Enabled rows get a working collider and a white tint, while disabled ones lose the
		// collider and are dimmed to half gray.
		if(isEnable)
		{
			BoxCollider bc = Background.GetComponent<BoxCollider>();
			if(bc)
			{
				bc.enabled = true;
			}
			Transform t = Background.transform.Find("Background");	
			if(t)
			{
				UISprite sp = t.GetComponent<UISprite>();
				sp.color = new Color(1f, 1f, 1f, 1f);
			}
		}
		else
		{
			BoxCollider bc = Background.GetComponent<BoxCollider>();
			if(bc)
			{
				bc.enabled = false;
			}
			Transform t = Background.transform.Find("Background");	
			if(t)
			{
				UISprite sp = t.GetComponent<UISprite>();
				sp.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
		}
	}

	private void OnFlagIconShow(int id)
	{
		int index = -1;
		// Group IDs 0 to 4 map to fixed sprite indexes in m_Atlas, e.g. 2 to index 4, and any
		// other ID adds no flag.
		if(id == 0)//克
		{
			index = 3;
		}
		else if (id == 1)//可
		{
			index = 2;
		}
		else if (id == 2)//火
		{
			index = 4;
		}
		else if (id == 3)//水
		{
			index = 7;
		}
		else if (id == 4)//光
		{
			index = 6;
		}
		
		if (index != -1)
		{
			UISprite sp = NGUITools.AddSprite(FlagSlot, m_Atlas, m_Atlas.spriteList[index].name);
			sp.MakePixelPerfect();
		}
	}

	private	void	ShowTransformLevel(int zhuanVal )
	{
		if(zhuanVal == 0)
		{
			return;
		}

		int	index = 0;
		// Values 1 to 5 pick a sprite index in m_MainPageAtlas, and any other value keeps index 0.
		switch(zhuanVal)
		{
		case 1:
			index = 7;
			break;
		case 2:
			index = 12;
			break;
		case 3:
			index = 11;
			break;
		case 4:
			index = 9;
			break;
		case 5:
			index = 8;
			break;
		default:
			break;
		}
		
		// A value of 5 adds one sprite named max. Every other non-zero value adds the add sprite
		// at index 10 plus a number sprite 20 units right, e.g. 2 uses index 12.
		if(zhuanVal == 5)
		{
			UISprite tl = NGUITools.AddSprite(TransformSlot, 
						m_MainPageAtlas, 
						m_MainPageAtlas.spriteList[index].name);
			if(tl)
			{
				tl.name = "max";
				tl.MakePixelPerfect();
				tl.transform.localPosition = new Vector3(0,0,0);
			}
		}
		else
		{
			UISprite addSprite = NGUITools.AddSprite(
						TransformSlot, 
						m_MainPageAtlas, 
						m_MainPageAtlas.spriteList[10].name);	
			if(addSprite)
			{
				addSprite.name = "add";
				addSprite.MakePixelPerfect();
				addSprite.transform.localPosition = new Vector3(0,0,0);
			}
			
			UISprite numberSprite = NGUITools.AddSprite(TransformSlot, 
						m_MainPageAtlas, 
						m_MainPageAtlas.spriteList[index].name);
			if(numberSprite)
			{
				numberSprite.name = "number";
				numberSprite.MakePixelPerfect();
				numberSprite.transform.localPosition = new Vector3(20,0,0);
			}
		}
		
	}
	
	private IEnumerator DoTransformLevelTwinkle()
	{
		// Waits 2 s, then fades every TransformSlot child's alpha at one unit per second down to 0
		// and back to 1, pausing 0.5 s at full.
		yield return new WaitForSeconds(2f);
	
		float alpha = 1.0f;
		bool bFlag = true;
		
		while(true)
		{
			if(bFlag)
			{
				alpha -= Time.deltaTime;
			}
			else
			{
				alpha += Time.deltaTime;
			}
			
			int count = TransformSlot.transform.GetChildCount();
			for(int i = 0; i < count; ++i)
			{
				UISprite sp = TransformSlot.transform.GetChild(i).GetComponent<UISprite>();
				if(sp)
				{
					sp.alpha = alpha;
				}
			}
			if(bFlag)
			{
				if(alpha <= 0.0f)
				{
					bFlag = false;
				}
			}
			else
			{
				if(alpha >= 1)
				{
					bFlag = true;
					yield return new WaitForSeconds(0.5f);
				}
			}
			yield return 0;
		}
	}

	//Respond events
	public void OnClick()
	{
		// Rows disabled by state 0 or 1 ignore clicks.
		if (!m_IsEnable)
		{
			return;
		}
	
		//选中卡牌
		if(checkBox.isChecked)
		{
			// The checkbox is flipped here, then the callback gets false when unchecking and true
			// when checking, and with no callback only the box changes.
			checkBox.isChecked = false;
			
			if(m_OnCardSelect != null)
			{
				m_OnCardSelect(m_CardInstID, false, m_CardExplodeItemID, m_CardPrice);
			}
		}
		else
		{
			checkBox.isChecked = true;
			
			if(m_OnCardSelect != null)
			{
				m_OnCardSelect(m_CardInstID, true, m_CardExplodeItemID, m_CardPrice);
			}
		}
	}
}
