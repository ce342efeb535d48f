using ProtoBuf;

namespace m
{
	// Gold price of the n-th energy purchase of a day.
	[ProtoContract]
	public class tpcostsConfig
	{
		[ProtoMember(1)] public int buyTimes;
		[ProtoMember(2)] public int vipLevel;
		[ProtoMember(3)] public int buyPrice;
	}
}
