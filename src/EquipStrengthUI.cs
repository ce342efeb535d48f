/*
 * Shows an equipment upgrade panel for one equipment instance and sends upgrade requests. Init
 * reads the item, its equipment data and the player's instance, makes the icon once, and then
 * fills the silver cost of one level and of up to ten levels along with a before-and-after stat
 * list. When the item is already at its max level, Init shows only the current stats. The two
 * button handlers pass the stored costs to StrengthEquipImp, which checks the level cap and the
 * player's silver before it sends the request. Refresh re-runs Init with the stored IDs, and the
 * back button destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipStrengthUI : MonoBehaviour {
	//控件
	public UILabel labelName;
	public UILabel labelPropTitle;
	public UILabel labelProp1;
	public UILabel labelProp2;
	public UILabel labelProp3;
	public UILabel labeNeedSilver;
	public UILabel labelSilverVal;
    public UILabel labelLv;
	
	public GameObject slot;

	//成员变量
	int EquipColorlV;	//装备品质
	/// <summary>
	/// Silver for the next level only, set by Init from the item's color level.
	/// </summary>
	int NeedSilver = 0;		//强化一次所需银两
	/// <summary>
	/// Silver summed over the next levels, at most ten; see Init.
	/// </summary>
	int NeedSilver4TenTimes = 0;	//强化10次所需银两
	GameObject equipIcon;	
	//装备信息
	int EquipInstID = -1; 
	int EquipID = -1;
	

	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void Init(int eInstID, int eID)
	{
		// The IDs are kept so that Refresh and StrengthEquipImp can look up the same instance
		// again.
		EquipInstID = eInstID;
		EquipID = eID;
		
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyEquip pep = mainPlayer.m_property.m_EquipPro;		
		
		ItemData eItemData = Globals.Instance.ItemManager.GetItemData(EquipID);
		EquipData eEuipData = Globals.Instance.EquipManager.GetEquipData(EquipID);
		EquipColorlV = eEuipData.m_ColorLvl;
		EquipInfo eInfo = pep.GetEquip(EquipInstID);

        
        // The icon is made only on the first call; a later Init or Refresh reuses it and leaves it
        // unchanged.
        if (equipIcon == null)
        {
            equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(eItemData.m_ItemIcon, null, eInfo.m_Star, 4);
            if (equipIcon)
            {
				equipIcon.transform.parent = slot.transform;
				equipIcon.transform.localPosition = new Vector3(0,0,0);
            }
        }
        
        labelName.text = eEuipData.m_EquipName;
        labelLv.text = eInfo.m_Level.ToString();        
        labelPropTitle.text =Globals.Instance.LangManager.GetString(259);
		labeNeedSilver.text = Globals.Instance.LangManager.GetString(273);
      		
		if(eInfo.m_Level < eEuipData.m_MaxLvl)
		{		
			// The cost of reaching level L+1 comes from the strength table row for L+1, picked by
			// color level 2 to 5.
			EquipStrengthData	eStrengthData = Globals.Instance.EquipStrengthManager.GetEquipStrengthData(eInfo.m_Level + 1);
			switch(EquipColorlV)
			{
			case 2:
				NeedSilver = eStrengthData.m_WhiteEquipSilver;
				break;
			case 3:
				NeedSilver = eStrengthData.m_GreenEquipSilver;
				break;
			case 4:
				NeedSilver = eStrengthData.m_BlueEquipSilver;
				break;
			case 5:
				NeedSilver = eStrengthData.m_PurpleEquipSilver;
				break;
			}
			labelSilverVal.text = NeedSilver.ToString();
			
			NeedSilver4TenTimes = 0;
			// The count is min(10, max level - current level), e.g. max 50 and level 45 sums the
			// rows for 46 to 50, while level 30 sums the rows for 31 to 40.
			int strengthLoopTimes = (eEuipData.m_MaxLvl  -  eInfo.m_Level) >10 ? 10 : (eEuipData.m_MaxLvl - eInfo.m_Level);			
			for(int i =0; i < strengthLoopTimes; i++)
			{
				
				eStrengthData = Globals.Instance.EquipStrengthManager.GetEquipStrengthData(eInfo.m_Level + 1 + i);
				switch(EquipColorlV)
				{
				case 2:
					NeedSilver4TenTimes += eStrengthData.m_WhiteEquipSilver;
					break;
				case 3:
					NeedSilver4TenTimes += eStrengthData.m_GreenEquipSilver;
					break;
				case 4:
					NeedSilver4TenTimes += eStrengthData.m_BlueEquipSilver;
					break;
				case 5:
					NeedSilver4TenTimes += eStrengthData.m_PurpleEquipSilver;
					break;
				}
				
			}		
			
			
			string[] uplevelDescription;		
			uplevelDescription = GetEquipParaInfo(EquipID, eInfo.m_Level, true, eInfo.m_Star);
			// Current-level stats and next-level stats come back in the same slot order, so entry
			// k of one matches entry k of the other.
			string[] upleveledDescription = GetEquipParaInfo(EquipID, eInfo.m_Level + 1, true, eInfo.m_Star);
			
			
			labelProp1.text = string.Empty;
			labelProp2.text = string.Empty;
			labelProp3.text = string.Empty;
			
			if(uplevelDescription[0] != string.Empty)
			{
				// The [ffffff] tag draws the arrow and the next-level text after it in white.
				labelProp1.text = uplevelDescription[0] + "[ffffff]->" + upleveledDescription[0];
			}
			if(uplevelDescription[1] != string.Empty)
			{
				labelProp2.text = uplevelDescription[1] + "[ffffff]->" + upleveledDescription[1];
			}
			if(uplevelDescription[2] != string.Empty)
			{
				labelProp3.text = uplevelDescription[2] + "[ffffff]->" + upleveledDescription[2];
			}
		}
		else
		{		
			// At max level there is no cost, so placeholders are shown, and the third line is
			// filled only if the item has a third stat.
			labelSilverVal.text = "---";
			
			labelProp1.text = "---";
			labelProp2.text = "---";
			labelProp3.text = string.Empty;
			
			//最大值后只显示当前
			string[] uplevelDescription = GetEquipParaInfo(EquipID, eInfo.m_Level, true, eInfo.m_Star);
			
			if(uplevelDescription[0] != string.Empty)
			{
				labelProp1.text = uplevelDescription[0];
			}
			if(uplevelDescription[1] != string.Empty)
			{
				labelProp2.text = uplevelDescription[1];
			}
			if(uplevelDescription[2] != string.Empty)
			{
				labelProp3.text = uplevelDescription[2];
			}
		}
	}
	
	/// <summary>
	/// Turns the equipment's effect list into at most four display strings. List position i picks
	/// the language string for that stat. A zero effect is skipped without using a slot, so filled
	/// entries are packed from the front. For example, effects [0, 12, 0, 5] give info[0] = string
	/// 243 + " [00ff00]+12" and info[1] = string 245 + " [00ff00]+5", and the rest stay empty. When
	/// addTitle is false only the numbers are kept. Positions past 8 match no case and fill
	/// nothing.
	/// </summary>
	string[] GetEquipParaInfo(int equipID, int equipLv, bool addTitle, int equipDiamondStar)
	{
		string[] info = new string[4];
		EquipData eData = Globals.Instance.EquipManager.GetEquipData(equipID);
		List<int> effect = EquipHelper.GetSingleEquipEffect(equipID, equipLv, equipDiamondStar);
		info[0] = string.Empty;
		info[1] = string.Empty;
		info[2] = string.Empty;
		info[3] = string.Empty;
		int index = 0;
		for(int i = 0; i < effect.Count; ++i)
		{
			// Stops once four stats have been written; later nonzero effects are dropped.
			if(index >= 4)
			{
				break;
			}
			if(effect[i] == 0)
			{
				continue;
			}
			switch(i)
			{
			case 0:
				if(addTitle)
				{
					// [00ff00] shows the value after the stat name in green.
					info[index] = Globals.Instance.LangManager.GetString(242) + " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 1:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(243) + " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 2:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(244)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 3:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(245)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 4:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(246)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 5:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(247)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 6:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(248)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 7:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(249)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			case 8:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(280)+ " [00ff00]+" + effect[i];
				}
				else
				{
					info[index] = effect[i].ToString();
				}
				index++;
				break;
			}
		}
		
		return info;
	}
	

	//按钮单个强化
	public void OnStrengthClick()
    {
		// A cost of 0 passes the silver check, e.g. before Init has set a cost.
		StrengthEquipImp(NeedSilver, 1);		            
    }
	
	//按钮十次强化
	public void OnStrengthTenClick()
    {
		StrengthEquipImp(NeedSilver4TenTimes, 10);		
    }
	
	public void StrengthEquipImp(int silverNeeded, int strengthTimes)
	{
		Actor mainPlayer = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyMain mainPP = mainPlayer.m_property.m_mainPro;
		PlayerPropertyEquip pep = mainPlayer.m_property.m_EquipPro;

		EquipData eEuipData = Globals.Instance.EquipManager.GetEquipData(EquipID);
		EquipInfo eInfo = pep.GetEquip(EquipInstID);
		
		// The cap is checked against the current instance data, not against the labels shown.
		if(eInfo.m_Level < eEuipData.m_MaxLvl)
		{			
			if( mainPP.m_silver >= silverNeeded ) 
			{
	    		// Only sends the request; labels change only when something calls Refresh.
	    		NetSender.Instance.SendEquipStrength(EquipInstID, strengthTimes);				
			}
			else
			{
				Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.SilverNotEnough, null);
			}
		}
		else
		{
			Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.EquipStrengthFull);
		}
	}
	
	public void Refresh()
	{
		// Does nothing until Init has stored both IDs.
		if(EquipInstID != -1 && EquipID != -1)
		{
			Init(EquipInstID, EquipID);		
		}
	}
	
	public void OnBackBtnClick()
    {
		// Removes the whole panel, icon included.
		Destroy(gameObject);		
    }
}
