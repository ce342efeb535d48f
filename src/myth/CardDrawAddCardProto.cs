/*
 * Protocol-buffer set of added draw cards with 64-bit start and end times.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDrawAddCardProto
	{
		[ProtoMember(1)] public List<CardDrawAddCardItemProto> cardItems = new List<CardDrawAddCardItemProto>();
		[ProtoMember(2)] public long startTime;
		[ProtoMember(3)] public long endTime;
	}
}
