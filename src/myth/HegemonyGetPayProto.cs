/*
 * Protocol-buffer payout of silver and gold, together with the day it was last paid.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class HegemonyGetPayProto
	{
		[ProtoMember(1)] public int silver;
		[ProtoMember(2)] public int gold;
		[ProtoMember(3)] public int lastHegemonyPayDay;
	}
}
