using ProtoBuf;

namespace m
{
	// Daily sign-in reward, one row a day (rewardCard lines "type:id:level:num").
	[ProtoContract]
	public class loginGiftConfig
	{
		[ProtoMember(1)] public string signTarget = "";
		[ProtoMember(2)] public string rewardIcon = "";
		[ProtoMember(3)] public int rewardSilver;
		[ProtoMember(4)] public int rewardGold;
		[ProtoMember(5)] public int rewardEnergy;
		[ProtoMember(6)] public int rewardExp;
		[ProtoMember(7)] public string rewardCard = "";
	}
}
