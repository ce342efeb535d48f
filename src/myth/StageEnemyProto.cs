/*
 * Protocol-buffer enemy in a stage slot: card id, level and boss flag.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class StageEnemyProto
	{
		[ProtoMember(1)] public int slotId;
		[ProtoMember(2)] public int cardId;
		[ProtoMember(3)] public int level;
		[ProtoMember(4)] public bool isBoss;
	}
}
