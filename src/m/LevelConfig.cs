/*
 * Protobuf-net contract for one player level row: five ints with wire tags 1 to 5.
 */
using ProtoBuf;

namespace m
{
	// Player level.
	[ProtoContract]
	public class LevelConfig
	{
		[ProtoMember(1)] public int level;
		[ProtoMember(2)] public int needExp;
		[ProtoMember(3)] public int maxEnergy;
		[ProtoMember(4)] public int baseSlots;
		[ProtoMember(5)] public int leaderShip;
	}
}
