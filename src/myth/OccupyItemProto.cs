using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class OccupyItemProto
	{
		[ProtoMember(1)] public int id;	// the other player
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public int leaderCardId;
		[ProtoMember(5)] public int leaderCardLevel;
		[ProtoMember(6)] public long endTime;	// ms when the occupation ends
		[ProtoMember(7)] public int income;	// silver ready to harvest from that mine
	}
}
