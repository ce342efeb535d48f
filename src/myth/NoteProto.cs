using ProtoBuf;

namespace myth
{
	// A note to the player: playerId (name, leader card) followed him.
	[ProtoContract]
	public class NoteProto
	{
		[ProtoMember(1)] public int playerId;
		[ProtoMember(2)] public string name;
		[ProtoMember(3)] public int leaderCardId;
		[ProtoMember(4)] public int leaderCardLevel;
	}
}
