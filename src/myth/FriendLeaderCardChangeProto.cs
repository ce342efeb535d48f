/*
 * Protocol-buffer update of a friend's leader card id and level.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class FriendLeaderCardChangeProto
	{
		[ProtoMember(1)] public int friendId;
		[ProtoMember(2)] public int leaderCardId;
		[ProtoMember(3)] public int leaderCardLevel;
	}
}
