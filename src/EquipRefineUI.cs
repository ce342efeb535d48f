/*
 * Panel for refining one equipment instance. Init reads the equipment's info and data and rebuilds
 * its icon. It shows current against next-star stats and star-exp progress, or a maxed display at
 * 5 stars, and gathers the main player's type 2, 3 and 4 items into materialList. DoInit spawns
 * one ItemRefineMaterial row per material and gives each a back-reference to this panel. The rows
 * call AddMaterial and RemoveMaterial, which keep selectedList, curExp and the progress bar in
 * step; OnRefineClick sends selectedList through NetSender.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipRefineUI : MonoBehaviour 
{
	public UILabel labelName;
	public UILabel labelRefineNum;
	public UILabel labelPropTitle;
	public UILabel labelProp1;
	public UILabel labelProp2;
	public UILabel labelProp3;
	public UILabel LabelProgressVal;
	public UILabel LabelLV;
	public GameObject IconSlot;
	public GameObject equipIcon;
	public GameObject PanelScrollList;
	public UIDraggablePanel m_DragPanel;
	public UISlider progress;
	public GameObject ItemRefineMaterialPrefab;
	/// <summary>
	/// -1 means no equipment has been shown yet, and Refresh then does nothing.
	/// </summary>
	public int EquipInstID = -1;
	/// <summary>
	/// Keyed by the inventory key from main.m_Items.
	/// </summary>
	private Dictionary<int, ItemInfo> materialList = new Dictionary<int, ItemInfo>();
	/// <summary>
	/// Keyed by item ID; m_num is how many of that item are picked.
	/// </summary>
	private Dictionary<int, ItemInfo> selectedList = new Dictionary<int, ItemInfo>();
	/// <summary>
	/// Exp needed for the next star, chosen by the current star in Init.
	/// </summary>
	private int refineNeedExp = 0;
	/// <summary>
	/// Starts at the equipment's stored star exp and then rises and falls with the selection.
	/// </summary>
	private int curExp = 0;
	private int equipStar;
	/// <summary>
	/// Set once curExp reaches refineNeedExp and cleared when it drops below.
	/// </summary>
	public bool refineMaterialMax = false;
	public bool equipStarFull = false;

	/// <summary>
	/// The single row currently shown as clicked.
	/// </summary>
	public ItemRefineMaterial lastClickedRefineMaterial;

	void Start () 
	{
	}
	
	void Update () 
	{
	    
	}
	
	public void Init(int equipInstID)
	{
		// Every Init clears the selection and flags, so a Refresh starts from a clean state.
		equipStarFull = false;
		refineMaterialMax = false;
		materialList.Clear();
		selectedList.Clear();
		EquipInstID = equipInstID;
		Actor agent = Globals.Instance.PlayerManager.GetMainPlayer();
		PlayerPropertyEquip equip = agent.m_property.m_EquipPro;
		PlayerPropertyMain main = agent.m_property.m_mainPro;
		ItemManager itemMan = Globals.Instance.ItemManager;
		
		int equipId = equip.GetEquip(EquipInstID).m_Id;
		ItemData item = Globals.Instance.ItemManager.GetItemData(equipId);
		EquipData data = Globals.Instance.EquipManager.GetEquipData(equipId);
		EquipInfo equipInfo = equip.GetEquip(EquipInstID);
		
		if(equipIcon != null)
		{
			// Removed at once so that the new icon can take the slot; the null check that follows
			// then always passes.
			DestroyImmediate(equipIcon);
			equipIcon = null;
		}
		
		if(equipIcon == null)
		{
			equipIcon = Globals.Instance.CreateCardHelper.CreateEquipIcon(item.m_ItemIcon, null, equipInfo.m_Star, 4);
			if(equipIcon)
			{
				equipIcon.transform.parent = IconSlot.transform;
				equipIcon.transform.localPosition = new Vector3(0, 0, 0);
			}
		}
		//set equip name
		labelName.text = data.m_EquipName;		
		//set equip para
		labelPropTitle.text = Globals.Instance.LangManager.GetString(259);
		LabelLV.text = equipInfo.m_Level.ToString();
		equipStar = equipInfo.m_Star;
		
		if(equipStar < 5)
		{
			refineNeedExp = 0;
			// Star 0 needs m_build1Exp and so on up to star 4, which needs m_build5Exp; for
			// example, a 2-star item needs m_build3Exp.
			switch(equipInfo.m_Star)
			{
				case 0:
					refineNeedExp = data.m_build1Exp;
					break;
				case 1:
					refineNeedExp = data.m_build2Exp;
					break;
				case 2:
					refineNeedExp = data.m_build3Exp;
					break;
				case 3:
					refineNeedExp = data.m_build4Exp;
					break;
				case 4:
					refineNeedExp = data.m_build5Exp;
					break;
			}
			string[] infoNow = GetEquipParaInfo(equipId, equipInfo.m_Level, true, equipInfo.m_Star);
			// Stats at the next star, shown after the arrow beside the current ones; only the
			// first three of the four entries are displayed.
			string[] infoPlus = GetEquipParaInfo(equipId, equipInfo.m_Level, true, equipInfo.m_Star + 1);
			labelProp1.text = string.Empty;
			labelProp2.text = string.Empty;
			labelProp3.text = string.Empty;
			if(infoNow[0] != string.Empty)
			{
				labelProp1.text = infoNow[0] + "[ffffff]->" + infoPlus[0];
			}
			if(infoNow[1] != string.Empty)
			{
				labelProp2.text = infoNow[1] + "[ffffff]->" + infoPlus[1];
			}
			if(infoNow[2] != string.Empty)
			{
				labelProp3.text = infoNow[2] + "[ffffff]->" + infoPlus[2];
			}
			//set progress val
			curExp = equipInfo.m_StarExp;
			LabelProgressVal.text = curExp + "/" + refineNeedExp;
			progress.sliderValue = (float)curExp / (float)refineNeedExp;
		}
		else
		{
			// At 5 stars or more only the star-5 stats are shown, and labels 1 and 2 keep "---"
			// when their entry is empty.
			string[] info = GetEquipParaInfo(equipId, equipInfo.m_Level, true, 5);
			labelProp1.text = "---";
			labelProp2.text = "---";
			labelProp3.text = string.Empty;
			if(info[0] != string.Empty)
			{
				labelProp1.text = info[0];
			}
			if(info[1] != string.Empty)
			{
				labelProp2.text = info[1];
			}
			if(info[2] != string.Empty)
			{
				labelProp3.text = info[2];
			}
			progress.sliderValue = 1f;
			LabelProgressVal.text = "-";
			equipStarFull = true;
		}
		
		// sort items, show in material panel
		foreach(KeyValuePair<int, ItemInfo> kv in main.m_Items)
		{
			ItemData sortItem = itemMan.GetItemData(kv.Value.m_ItemID);
			if(sortItem == null)
			{
				continue;
			}
			if(sortItem.m_typeData.m_itemType == 2 || sortItem.m_typeData.m_itemType == 3 
				|| sortItem.m_typeData.m_itemType == 4)
			{
				// Keys come from a dictionary, so Add never meets a duplicate.
				materialList.Add(kv.Key, kv.Value);
			}
		}

		StartCoroutine(DoInit());
	}
	
	IEnumerator DoInit()
	{		
		yield return StartCoroutine(ClearPanelList());
		// The previously clicked row is about to be destroyed, so the reference is dropped.
		lastClickedRefineMaterial = null;
		foreach(KeyValuePair<int, ItemInfo> kv in materialList)
		{
			GameObject go = Instantiate(ItemRefineMaterialPrefab) as GameObject;
			if(go)
			{
				go.transform.parent = PanelScrollList.transform;
				go.transform.localPosition = new Vector3(0, 0, 0);
				go.transform.localScale = new Vector3(1, 1, 1);
				ItemRefineMaterial itemrefine = go.GetComponent<ItemRefineMaterial>();
				itemrefine.eru = this;
				itemrefine.Init(kv.Value.m_ItemID);
			}			
		}
		yield return new WaitForSeconds(0.03f);

		UIGrid grid = PanelScrollList.GetComponent<UIGrid>();
		if(grid != null)
		{
			grid.repositionNow = true;
			// Lays the rows out immediately as well as flagging them for the next update.
			grid.Reposition();
		}
	}	

	/// <summary>
	/// Walks the effect list for the given level and star. Each nonzero effect at position 0 to 8
	/// becomes a localized title for that position plus a green "+value", or just the value when
	/// addTitle is false. The slots fill in order, and any unused slot stays empty. Example:
	/// effects [0, 12, 0, 5] give info[0] = title for position 1 with "+12" and info[1] = title for
	/// position 3 with "+5".
	/// </summary>
	private string[] GetEquipParaInfo(int equipID, int equipLv, bool addTitle, int equipDiamondStar)
	{
		string[] info = new string[4];
		EquipData data = Globals.Instance.EquipManager.GetEquipData(equipID);
		
		List<int> effectList = EquipHelper.GetSingleEquipEffect(equipID, equipLv, equipDiamondStar);		
		info[0] = string.Empty;
		info[1] = string.Empty;
		info[2] = string.Empty;
		info[3] = string.Empty;
		int index = 0;		
		for(int i=0; i<effectList.Count; ++i)
		{
			// No more than four entries are kept; any further nonzero effects are dropped.
			if(index >= 4)
			{
				break;
			}
			if(effectList[i] == 0)
			{
				continue;
			}

			switch(i)
			{
			case 0:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(242) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 1:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(243) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 2:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(244) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 3:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(245) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 4:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(246) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 5:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(247) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 6:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(248) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 7:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(249) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			case 8:
				if(addTitle)
				{
					info[index] = Globals.Instance.LangManager.GetString(280) + " [00ff00]+" + effectList[i];
				}
				else
				{
					info[index] = effectList[i].ToString();
				}
				index++;
				break;
			// Positions beyond 8 are ignored.
			default:
				break;
			}
		}

		return info;
	}
    public void Refresh()
    {
        if (EquipInstID != -1)
        {
            Init(EquipInstID);
        }
    }
	
	IEnumerator ClearPanelList()
	{
		// Collects the children first, then detaches them so the list is empty at once, even
		// though the objects themselves are destroyed afterwards.
		List<Transform> children = new List<Transform>();
		int count = PanelScrollList.transform.GetChildCount();
		for(int i = 0; i < count; ++i)
		{
			Transform t = PanelScrollList.transform.GetChild(i);
			children.Add(t);
		}
		PanelScrollList.transform.DetachChildren();
		foreach(Transform t in children)
		{
			NGUITools.Destroy(t.gameObject);
		}
		if(m_DragPanel != null)
		{
			m_DragPanel.Momentum = Vector3.zero;
		}
		
		yield return 0;
	}
	
	public void OnRefineClick()
	{
		if(equipStar < 5)
		{
			// Below 5 stars a refine needs at least one picked material; otherwise a tip is shown
			// instead of a request.
			if(selectedList.Count == 0)
			{

                Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.PleaseSelectMaterial);
			}
			else
			{
				NetSender.Instance.SendEquipEnchant(EquipInstID, selectedList);
			}
		}
		else
		{
            Globals.Instance.GUIListener.OnTipSpeedUpIShow(TipSpeedUp.TipSpeedupType.EquipRefineFull);
		}
	}
	
	public void OnCanelClick()
	{
        // Closes the whole panel by destroying its object.
        Destroy(gameObject);
	}

    public void onItemRefineMaterialClicked(ItemRefineMaterial clickedItem)
    {
        // Clicking another row clears the old row's highlight, while clicking the same row again
        // leaves it alone.
        if (lastClickedRefineMaterial != null && lastClickedRefineMaterial != clickedItem)
        {
            lastClickedRefineMaterial.cancelClickedState();
        }
        lastClickedRefineMaterial =  clickedItem;
    }
	
	public void AddMaterial(int itemID)
	{
	    if (selectedList.ContainsKey(itemID))
	    {
	        // Picking the same item again raises its count instead of adding a new entry.
	        selectedList[itemID].m_num += 1;
	    }
	    else
	    {
	        ItemInfo info = new ItemInfo();
	        info.m_ItemID = itemID;
	        info.m_num = 1;
	        selectedList.Add(itemID, info);
	    }
		ItemData data = Globals.Instance.ItemManager.GetItemData(itemID);
		// Each pick adds that item's m_itemProp2 to curExp. Example: with 100 needed, 80 current
		// and a value of 30, curExp becomes 110 and the max flag is set.
		curExp += data.m_typeData.m_itemProp2;
		if(curExp >= refineNeedExp)
		{
			refineMaterialMax = true;
		}
		progress.sliderValue = (float)curExp / (float)refineNeedExp;
		LabelProgressVal.text = curExp + "/" + refineNeedExp;
	}
	
	public void RemoveMaterial(int itemID)
	{
	    // Unpicked IDs are ignored, so curExp only drops for items that were actually added.
	    if (selectedList.ContainsKey(itemID))
	    {
	        if (selectedList[itemID].m_num > 0)
	        {
	            selectedList[itemID].m_num -= 1;
	        }
	        // The entry is removed once its count reaches zero.
	        if (selectedList[itemID].m_num == 0)
	        {
	            selectedList.Remove(itemID);
	        }

			ItemData data = Globals.Instance.ItemManager.GetItemData(itemID);
			curExp -= data.m_typeData.m_itemProp2;
			progress.sliderValue = (float)curExp / (float)refineNeedExp;
			LabelProgressVal.text = curExp + "/" + refineNeedExp;
			if(curExp < refineNeedExp)
			{
				refineMaterialMax = false;
			}
	    }
	}
}
