using ProtoBuf;

namespace m
{
	// VIP gift, one row a VIP level (rewardCard lines "type:id:level:num").
	[ProtoContract]
	public class vipGiftConfig
	{
		[ProtoMember(1)] public int money;
		[ProtoMember(2)] public string rewardIcon = "";
		[ProtoMember(3)] public int rewardSilver;
		[ProtoMember(4)] public int rewardGold;
		[ProtoMember(5)] public int rewardEnergy;
		[ProtoMember(6)] public int rewardExp;
		[ProtoMember(7)] public string rewardCard = "";
	}
}
