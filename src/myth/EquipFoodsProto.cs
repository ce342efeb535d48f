/*
 * Protocol-buffer request pairing an equipment instance with the item counts used to feed it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EquipFoodsProto
	{
		[ProtoMember(1)] public int equipInstId;
		[ProtoMember(2)] public List<EquipFoodItemProto> foodItems = new List<EquipFoodItemProto>();
	}
}
