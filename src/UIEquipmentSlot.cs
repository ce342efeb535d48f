/*
 * Ties an item slot to one slot of an InvEquipment, observing and swapping the item equipped
 * there.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment, the item passes back unchanged.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
