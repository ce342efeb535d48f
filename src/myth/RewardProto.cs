/*
 * Protocol-buffer reward: a list of entries plus gold, silver, experience and energy amounts, all
 * 32-bit.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class RewardProto
	{
		[ProtoMember(1)] public List<RewardItemProto> items = new List<RewardItemProto>();
		[ProtoMember(2)] public int gold;
		[ProtoMember(3)] public int silver;
		[ProtoMember(4)] public int experience;
		[ProtoMember(5)] public int energy;
	}
}
