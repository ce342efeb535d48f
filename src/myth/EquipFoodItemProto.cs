/*
 * Protocol-buffer pair of an item id and a count.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EquipFoodItemProto
	{
		[ProtoMember(1)] public int itemId;
		[ProtoMember(2)] public int itemNum;
	}
}
