using ProtoBuf;

namespace m
{
	// Quest: the action it counts (condition: 1 energy bought, 2 golden hand used, 3 gift code used), how many
	// times (target), and its reward (rewardType 0 card rewardId at level 1, 1 silver, 2 gold; rewardNum).
	[ProtoContract]
	public class QuestConfig
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name = "";
		[ProtoMember(3)] public int condition;
		[ProtoMember(4)] public int target;
		[ProtoMember(5)] public int rewardType;
		[ProtoMember(6)] public int rewardId;
		[ProtoMember(7)] public int rewardNum;
		[ProtoMember(8)] public string rewardDesc = "";
		[ProtoMember(9)] public string icon = "";
	}
}
