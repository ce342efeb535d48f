/*
 * Protocol-buffer summary of another player: identity, level, leader card details, two flags and a
 * 64-bit cooldown.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BriefPlayerProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public int leaderCardId;
		[ProtoMember(5)] public int leaderCardLevel;
		[ProtoMember(6)] public int leaderCardDiamond;
		[ProtoMember(7)] public bool isFriend;
		[ProtoMember(8)] public bool inGame;
		[ProtoMember(9)] public long cooldown;
	}
}
