/*
 * On click, equips a random item from the first database's list, with a random quality and a level
 * within that item's range.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Only list 0 is drawn from, and an empty list equips nothing.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityLevels = 12;

		int newID = Random.Range(0, items.Count);
		InvBaseItem baseItem = items[newID];

		InvGameItem newItem = new InvGameItem(newID, baseItem);
		newItem.quality = (InvGameItem.Quality)Random.Range(0, qualityLevels);
		newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		equipment.Equip(newItem);
	}
}
