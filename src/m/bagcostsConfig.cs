using ProtoBuf;

namespace m
{
	// Price of the n-th card-bag slot purchase.
	[ProtoContract]
	public class bagcostsConfig
	{
		[ProtoMember(1)] public int buyTimes;
		[ProtoMember(2)] public int vipLvl;
		[ProtoMember(3)] public int buyPrice;
	}
}
