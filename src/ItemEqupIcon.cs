/*
 * Shows one equipment slot of a card and decides what tapping it offers. SetData destroys the
 * previous icon, reads the main player's item counts, and picks a display: worn, owned but not
 * worn, fragments to combine, or nothing. It stores the matching state in m_type, and OnClick
 * opens a confirm tip only for the combine and dress states.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemEqupIcon : MonoBehaviour
{
	public  int m_equipID = -1;		//	物品ID
	/// <summary>
	/// Stays -1 unless SetData finds the equipment worn, then holds the ID that IsDressedEquip
	/// returned.
	/// </summary>
	public  int m_equipInstID = -1; //	物品实例ID
	public  int m_cardInstID = -1;	//	卡牌实例ID
	public UILabel labelTouchToDo;

	public UILabel labellv;
	public UILabel labelOwnNum;
	
	public  int     slotIndex;			//	格子位置	索引
	public	SingleCardUI	scu;		//	被装备card
	/// <summary>
	/// Written only by SetData and read by OnClick to choose the tip and its confirm action.
	/// </summary>
	public  ItemEquipStateType	m_type;		//	物品状态
	
	public  GameObject	equipIcon;		//	装备图标
	public  UISprite LvSprite;			//	装备等级显示圈
	
	/// <summary>
	/// Both flags are reset on each SetData and can become true only in the worn branch.
	/// </summary>
	public  bool    isStrengthMAX = false;			//	强化到满级
	public  bool	isRefineMAX = false;			//	精炼到了5星
		
	/// <summary>
	/// CanDress means owned but not worn, CanCombin means enough fragments, EquipDebris means too
	/// few, and None means neither item nor fragments.
	/// </summary>
	public enum ItemEquipStateType
	{
		IEI_CanDress,
		IEI_CanCombin,
		IEI_EquipDebris,
		IEI_Dressed,
		IEI_None
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	//	index		:	格子位置
	//	equipID		:	装备ID
	//	cardInstID	:	装备者实例ID
	public void SetData(int index, int equipID, int cardInstID)
	{
		//	清除上一次数据
		CleanData();
		
		//	存储数据
		slotIndex = index;
		m_equipID = equipID;
		m_cardInstID = cardInstID;
		m_equipInstID = -1;

		isStrengthMAX = false;
		isRefineMAX = false;
		m_type = ItemEquipStateType.IEI_None;
		
		Actor LocalPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain propMain = LocalPlayer.m_property.m_mainPro;
		PlayerPropertyCard propCard = LocalPlayer.m_property.m_CardPro;
		PlayerPropertyEquip propEquip = LocalPlayer.m_property.m_EquipPro;
		
		CardInfo card = propCard.GetCard(cardInstID);
		
		ItemData equipItem = Globals.Instance.ItemManager.GetItemData(equipID);
		
		//	计算合成所需数值
		int		needNum = 0;	//	合成需要数量
		int		ownNum = 0;	//	拥有碎片数量
		int		debrisID = -1;//	目标碎片ID
		
		if (equipItem.m_needItems != null)
		{
			// Only the last pair survives the loop, so the recipe is read as one fragment type and
			// its count. With no recipe, debrisID stays -1 and needNum 0.
			foreach (KeyValuePair<int,int> item in equipItem.m_needItems)
			{
				needNum = item.Value;
				debrisID = item.Key;
			}
		}

		// Read before branching and used only for the fragment label and the combine test.
		ownNum = propMain.GetItemNum(debrisID);
		
		// IsDressedEquip gives the worn instance ID or -1, and the same call is repeated below to
		// keep that ID.
		if (propCard.IsDressedEquip(cardInstID, equipID) != -1)	//	已经装备
		{
			ItemData item = Globals.Instance.ItemManager.GetItemData(equipID);
			
			m_equipInstID = propCard.IsDressedEquip(cardInstID, equipID);
			EquipInfo info = propEquip.GetEquip(m_equipInstID);
			
			// Only the worn icon gets the real star count and item type, while the other branches
			// pass 0 stars and type 4.
			equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(
                item.m_ItemIcon, null, info.m_Star, equipItem.m_typeData.m_itemType);

			if(equipIcon)
			{
				// The icon becomes a child of this slot, and equipIcon is what CleanData destroys
				// on the next SetData.
				equipIcon.transform.parent = this.gameObject.transform;
				equipIcon.transform.localPosition = new Vector3(0,0,-5);	
			}

			//	装备中不显示穿脱文字
			labelTouchToDo.text = string.Empty;

			//	显示强化等级Lv显示框
			labellv.text = info.m_Level.ToString();
			LvSprite.active = true;

			//	强化当前装备不显示多余文字
			labelOwnNum.text = string.Empty;

			m_type = ItemEquipStateType.IEI_Dressed;
			
			//	判断	强化是否达到上限
			EquipData tempData = Globals.Instance.EquipManager.GetEquipData(equipID);
			// Maxed only on an exact match, e.g. level 30 against m_MaxLvl 30.
			if(info.m_Level == tempData.m_MaxLvl)
			{
				isStrengthMAX = true;
			}
			
			//	判断	精炼是否达到星级上限（<=5）
			if(info.m_Star == 5)
			{
				isRefineMAX = true;	//	精炼达到5星
			}
		}
		else if (propCard.IsDressedEquip(cardInstID, equipID) == -1)	// 未装备
		{
			//	判断	是否拥有 合成目标物品
			if ( propMain.GetItemNum(equipID) == 0)				// 未拥有
			{
				//	判断	是否拥有 合成目标物品 的碎片
				if ( propMain.GetItemNum(debrisID) == 0)		// 未拥有碎片
				{
					//	显示黑白目标装备
					ItemData item = Globals.Instance.ItemManager.GetItemData(equipID);		//	目标装备
					
					// Neither equipment nor fragments are owned, so the target is shown grayed
					// with the no-materials text.
					equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(item.m_ItemIcon, null, 0, 4);

					if(equipIcon)
					{
						equipIcon.transform.parent = this.gameObject.transform;
						equipIcon.transform.localPosition = new Vector3(0,0,-5);	
					}
					 
					// Requires a created icon with at least two UISprite children, and the first
					// two are tinted gray.
					UISprite[] iconsprites = equipIcon.GetComponentsInChildren<UISprite>();

					iconsprites[0].color = Color.gray;
					iconsprites[1].color = Color.gray;
				
					labelTouchToDo.text = string.Empty;

					//	隐藏强化等级Lv显示框
					labellv.text = string.Empty;
					LvSprite.active = false;

					labelOwnNum.text = string.Empty;

					//	显示没有合成材料
					labelTouchToDo.text = Globals.Instance.LangManager.GetString(264);

					m_type = ItemEquipStateType.IEI_None;
				}
				else//	拥有碎片		可以合成
				{
					//	显示可以合成物品
					ItemData item = Globals.Instance.ItemManager.GetItemData(debrisID);		//	所需碎片
					
					equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(item.m_ItemIcon, null, 0, 4);

					if(equipIcon)
					{
						equipIcon.transform.parent = this.gameObject.transform;
						equipIcon.transform.localPosition = new Vector3(0,0,-5);	
					}

					UISprite[] iconsprites = equipIcon.GetComponentsInChildren<UISprite>();

					iconsprites[0].color = Color.gray;
					iconsprites[1].color = Color.gray;
					
					LvSprite.active = false;
					labellv.text = string.Empty;

					labelTouchToDo.text = Globals.Instance.LangManager.GetString(266);

					//	显示当前拥有碎片数量
					string ownNumStr = (ownNum >= needNum) ? "[ffff00]" + ownNum : "[ff0000]" + ownNum;

					// With needNum 5, an ownNum of 3 shows a red 3 and a white /5, while 5 or more
					// shows the count in yellow.
					labelOwnNum.text = ownNumStr + 
										"[ffffff]/" + 
										needNum;
					
					// Owning at least the recipe count allows combining, while ownNum 4 against 5
					// stays EquipDebris.
					if(ownNum >= needNum)
					{
						m_type = ItemEquipStateType.IEI_CanCombin;

						labelTouchToDo.text = "[00ff00]" + Globals.Instance.LangManager.GetString(263);
					}
					else
					{
						m_type = ItemEquipStateType.IEI_EquipDebris;
					}
				}
			}
			else//	拥有
			{
				//	显示黑白的装备
				ItemData item = Globals.Instance.ItemManager.GetItemData(equipID);
				
				// Owned but not worn by this card, so it gets a grayed icon, a green dress prompt
				// and a plus mark.
				equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(item.m_ItemIcon, null, 0, 4);

				if(equipIcon)
				{
					equipIcon.transform.parent = this.gameObject.transform;
					equipIcon.transform.localPosition = new Vector3(0,0,-5);	
				}
				
				UISprite[] iconsprites = equipIcon.GetComponentsInChildren<UISprite>();
				iconsprites[0].color = Color.gray;
				iconsprites[1].color = Color.gray;
				
				labelTouchToDo.text = "[00ff00]" + Globals.Instance.LangManager.GetString(262);

				//	强化时不显示Lv背景框
				labellv.text = string.Empty;
				LvSprite.active = false;
				
				labelOwnNum.text = "[00ff00]" + "+";
				
				m_type = ItemEquipStateType.IEI_CanDress;
			}
		}
	}
	
	//	清除上一次保存数据
	void CleanData()
	{
		//	释放引用
		Destroy(equipIcon);
	}	
	
	#region OnClick
	
	//	单击触发事件
	public void OnClick()
	{
		//	显示 所选装备描述信息
		scu.changeEquipDesc(slotIndex);
		
		if(m_type == ItemEquipStateType.IEI_CanCombin)
		{
			// The tip opens first, then its confirm handler is replaced on the shared tipsUI.
			Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.WarningDebrisCombin);
			
			//	合成
			Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = () =>
			{
				// The handler reads m_equipID only when confirmed, so a SetData in between changes
				// the ID that is sent.
				NetSender.Instance.SendItemComposeCmd(m_equipID);
			};
		}
		else if (m_type == ItemEquipStateType.IEI_CanDress)
		{
			Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.WarningEquipUp);
			
			//	装备
			Globals.Instance.GUIListener.tipsUI.m_OnConfirmClick = () =>
			{
				NetSender.Instance.SendEquipDress(m_cardInstID, m_equipID);
			};
		}

	}

	#endregion

	//	包含(列表)选中状态
	public GameObject m_selectedIcon;
	public void selectedChange(bool isSelected)
	{
		if(isSelected)
		{
			m_selectedIcon.gameObject.SetActive(true);
		}
		else
		{
			m_selectedIcon.gameObject.SetActive(false);
		}
	}
}
