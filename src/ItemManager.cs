/*
 * Loads the item table and the item-type table from the ClientProto bundle when constructed. Each
 * item row is paired with its type row by itemid, and the results are indexed for lookup by id.
 * Items that list needed items are also kept in a separate list, in table order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item definitions from ClientProto/itemsConfig.protodata, each with its type row of
/// itemsTypeConfig.protodata (same itemid).
/// </summary>
public class ItemManager
{
	private Dictionary<int, ItemData> m_ItemDatas = new Dictionary<int, ItemData>();
	private List<ItemData> m_ComposedItemDatas = new List<ItemData>();

	public ItemManager()
	{
		BundleManager bMgr = Globals.Instance.BundleManager;
		TextAsset items = bMgr.LoadResource("ClientProto", "itemsConfig.protodata") as TextAsset;
		TextAsset types = bMgr.LoadResource("ClientProto", "itemsTypeConfig.protodata") as TextAsset;
		if (items == null || types == null)
		{
			Utility.DebugLogError("ItemManager: itemsConfig or itemsTypeConfig missing");
			// If either table is missing, both collections stay empty and GetItemData returns null
			// for every id.
			return;
		}
		ProtoData<m.itemsConfig> itemPD = new ProtoData<m.itemsConfig>(items.bytes);
		ProtoData<m.itemsTypeConfig> typePD = new ProtoData<m.itemsTypeConfig>(types.bytes);
		Dictionary<int, ItemTypeData> typeDatas = new Dictionary<int, ItemTypeData>();
		for (int i = 0; i < typePD.Count; ++i)
		{
			ItemTypeData td = new ItemTypeData();
			td.Parse(typePD[i]);
			// Type rows are keyed by itemid; a repeated itemid keeps the later row.
			typeDatas[typePD[i].itemid] = td;
		}
		for (int i = 0; i < itemPD.Count; ++i)
		{
			ItemTypeData td;
			if (!typeDatas.TryGetValue(itemPD[i].itemid, out td))
			{
				Utility.DebugLogWarning("ItemManager: item " + itemPD[i].itemid + " has no type row");
				// An item without a type row is still loaded, parsed against a default
				// ItemTypeData.
				td = new ItemTypeData();
			}
			ItemData data = new ItemData();
			data.Parse(itemPD[i], td);
			m_ItemDatas[data.m_itemId] = data;
			if (data.m_needItems.Count > 0)
			{
				m_ComposedItemDatas.Add(data);
			}
		}
	}

	public ItemData GetItemData(int itemId)
	{
		ItemData data;
		if (m_ItemDatas.TryGetValue(itemId, out data))
		{
			return data;
		}
		return null;
	}

	/// <summary>
	/// The items that have a recipe (needItems), in table order.
	/// </summary>
	public List<ItemData> GetComposedItemData()
	{
		// This returns the manager's own list, so changes made by a caller alter what later calls
		// see.
		return m_ComposedItemDatas;
	}
}
