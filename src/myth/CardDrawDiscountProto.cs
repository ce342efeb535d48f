/*
 * Protocol-buffer discount reference with 64-bit start and end times.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDrawDiscountProto
	{
		[ProtoMember(1)] public int discountId;
		[ProtoMember(2)] public long startTime;
		[ProtoMember(3)] public long endTime;
	}
}
