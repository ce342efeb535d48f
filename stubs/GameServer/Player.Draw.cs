// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// A stored player's items and equipment. An equipment item's count is the number of its
// equipment instances that no card wears (ownerCardInstId 0).
using System.Collections.Generic;
using myth;

namespace GameServer
{
	public partial class Player
	{
		public int ItemNum(int id)
		{
			ItemProto item = Char.items.items.Find(i => i.id == id);
			return item != null ? item.num : 0;
		}

		/// <summary>Adds n (may be negative) to an item's count and returns the new count; a count of 0 drops the item.</summary>
		public int AddItem(int id, int n)
		{
			ItemProto item = Char.items.items.Find(i => i.id == id);
			if (item == null)
			{
				item = new ItemProto { id = id };
				Char.items.items.Add(item);
			}
			item.num += n;
			if (item.num <= 0)
			{
				Char.items.items.Remove(item);
				return 0;
			}
			return item.num;
		}

		public bool HasItems(Dictionary<int, int> counts)
		{
			foreach (KeyValuePair<int, int> kv in counts)
			{
				if (kv.Value <= 0 || ItemNum(kv.Key) < kv.Value)
				{
					return false;
				}
			}
			return true;
		}

		public EquipProto FindEquip(int instId)
		{
			return Char.equips.equips.Find(e => e.instId == instId);
		}

		/// <summary>A new unworn equipment instance of item id, stored.</summary>
		public EquipProto AddEquip(int id)
		{
			EquipProto e = new EquipProto { id = id, instId = NewInstId(), level = 1 };
			Char.equips.equips.Add(e);
			return e;
		}

		/// <summary>An unworn equipment given by item id (made when the count has none stored) or by instance id; null if none.</summary>
		public EquipProto FreeEquip(int idOrInst)
		{
			if (ItemNum(idOrInst) > 0)
			{
				EquipProto free = Char.equips.equips.Find(e => e.id == idOrInst && e.ownerCardInstId == 0);
				return free ?? new EquipProto { id = idOrInst, instId = NewInstId(), level = 1 };
			}
			EquipProto byInst = FindEquip(idOrInst);
			return byInst != null && byInst.ownerCardInstId == 0 && ItemNum(byInst.id) > 0 ? byInst : null;
		}

		/// <summary>Removes up to n unworn instances of item id (used up as material); returns their instance ids.</summary>
		public List<int> RemoveFreeEquips(int id, int n)
		{
			List<int> removed = new List<int>();
			for (int i = Char.equips.equips.Count - 1; i >= 0 && removed.Count < n; i--)
			{
				EquipProto e = Char.equips.equips[i];
				if (e.id == id && e.ownerCardInstId == 0)
				{
					removed.Add(e.instId);
					Char.equips.equips.RemoveAt(i);
				}
			}
			return removed;
		}
	}
}
