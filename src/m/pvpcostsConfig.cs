using ProtoBuf;

namespace m
{
	// Price of the n-th PvP purchase.
	[ProtoContract]
	public class pvpcostsConfig
	{
		[ProtoMember(1)] public int buyTimes;
		[ProtoMember(2)] public int vipLevel;
		[ProtoMember(3)] public int buyPrice;
	}
}
