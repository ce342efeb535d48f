// Stands in for the NGUI 2.x inventory example classes (InvBaseItem, InvGameItem, InvDatabase, InvEquipment,
// UIItemSlot) that src/EquipItems.cs, EquipRandomItem.cs and UIEquipmentSlot.cs build on.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public string description;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public string iconName = "";
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary, _LastDoNotUse }

	[SerializeField] int mBaseItemID = 0;
	InvBaseItem mBaseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem (int id) { mBaseItemID = id; }
	public InvGameItem (int id, InvBaseItem bi) { mBaseItemID = id; mBaseItem = bi; }

	public int baseItemID { get { return mBaseItemID; } }
	public InvBaseItem baseItem { get { if (mBaseItem == null) mBaseItem = InvDatabase.FindByID(mBaseItemID); return mBaseItem; } }
	public string name { get { return (baseItem == null) ? null : quality + " " + baseItem.name; } }
}

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>Every live database, in the order they were created.</summary>
	public static InvDatabase[] list
	{
		get { mList.RemoveAll(delegate (InvDatabase d) { return d == null; }); return mList.ToArray(); }
	}

	void Awake () { if (!mList.Contains(this)) mList.Add(this); }
	void OnDestroy () { mList.Remove(this); }

	/// <summary>id = (databaseID << 16) | item id16.</summary>
	public static InvBaseItem FindByID (int id)
	{
		int dbID = id >> 16, itemID = id & 0xFFFF;
		foreach (InvDatabase db in list)
		{
			if (db.databaseID != dbID) continue;
			foreach (InvBaseItem item in db.items) if (item.id16 == itemID) return item;
		}
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	public InvGameItem[] equippedItems { get { return mItems; } }

	/// <summary>Puts item in its slot; returns the item that was there (or item itself when it has no slot).</summary>
	public InvGameItem Replace (InvBaseItem.Slot slot, InvGameItem item)
	{
		InvBaseItem baseItem = (item != null) ? item.baseItem : null;
		if (slot == InvBaseItem.Slot.None || (baseItem != null && baseItem.slot != slot)) return item;
		if (mItems == null) mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];
		InvGameItem prev = mItems[(int)slot - 1];
		mItems[(int)slot - 1] = item;
		return prev;
	}

	public bool Equip (InvGameItem item)
	{
		if (item == null || item.baseItem == null) return false;
		return Replace(item.baseItem.slot, item) != item;
	}

	public InvGameItem GetItem (InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None || mItems == null) return null;
		return mItems[(int)slot - 1];
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	public UISprite icon;
	public UILabel label;
	static InvGameItem mDraggedItem;

	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace (InvGameItem item);

	/// <summary>Click: swap the carried item with this slot's item.</summary>
	void OnClick () { if (enabled) mDraggedItem = Replace(mDraggedItem); }

	void OnDrop (GameObject go) { OnClick(); }

	void Update ()
	{
		InvGameItem item = observedItem;
		InvBaseItem bi = (item != null) ? item.baseItem : null;
		if (icon != null)
		{
			icon.spriteName = (bi != null) ? bi.iconName : null;
			icon.enabled = bi != null && !string.IsNullOrEmpty(bi.iconName);
		}
		if (label != null) label.text = (item != null) ? item.name : "";
	}
}
