/*
 * Protocol-buffer request pairing one card instance with a list of other card instance ids.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardFoodsProto
	{
		[ProtoMember(1)] public int cardInstId;
		[ProtoMember(2)] public List<int> foodCardInstIds = new List<int>();
	}
}
