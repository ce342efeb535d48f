/*
 * Protocol-buffer sign-in counters: consecutive and cumulative counts, plus a flag and a reward
 * count, all plain integers.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class ContSignProto
	{
		[ProtoMember(1)] public int consecutiveNum;
		[ProtoMember(2)] public int consecutiveReceiveFlag;
		[ProtoMember(3)] public int cumulativeNum;
		[ProtoMember(4)] public int cumulativeRewardNum;
	}
}
