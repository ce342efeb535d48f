/*
 * Orders inventory entries for the material list: type 3 items sort ahead of type 2, and among
 * type 2 items a zero count sorts first; every other pairing compares equal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CompareByEquipMaterial : IComparer<ItemInfo>
{
	public CompareByEquipMaterial ()
	{
		
	}
	
	public int Compare(ItemInfo info1, ItemInfo info2) 
	{
		ItemData item1 = Globals.Instance.ItemManager.GetItemData(info1.m_ItemID);
		ItemData item2 = Globals.Instance.ItemManager.GetItemData(info2.m_ItemID);
		if(item1.m_typeData.m_itemType == 2 && item2.m_typeData.m_itemType == 3)
		{
			return 1;	
		}
		else if(item1.m_typeData.m_itemType == 3 && item2.m_typeData.m_itemType == 2)
		{
			return -1;	
		}
		else if(item1.m_typeData.m_itemType == 2 && item2.m_typeData.m_itemType == 2)
		{
			// Init reverses the ascending sort, so type 2 entries with a nonzero count end up
			// shown first.
			if(info1.m_num == 0 && info2.m_num != 0)
			{
				return -1;
			}
			else if(info1.m_num != 0 && info2.m_num == 0)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		return 0;
	}
}
