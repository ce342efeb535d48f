/*
 * Protocol-buffer VIP progress: experience, level, and the previous day's experience with its day
 * number.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class VipProto
	{
		[ProtoMember(1)] public int exp;
		[ProtoMember(2)] public int level;
		[ProtoMember(3)] public int lastDayExp;
		[ProtoMember(4)] public int lastExpDay;
	}
}
