using ProtoBuf;

namespace m
{
	// Cumulative-login reward after a number of days.
	[ProtoContract]
	public class adduploginGiftConfig
	{
		[ProtoMember(1)] public int days;
		[ProtoMember(2)] public string rewardIcon = "";
		[ProtoMember(3)] public int rewardSilver;
		[ProtoMember(4)] public int rewardGold;
		[ProtoMember(5)] public string rewardCard = "";
	}
}
