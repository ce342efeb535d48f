/*
 * Protocol-buffer pair linking a card instance id to its diamond level.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CardDiamondLevelProto
	{
		[ProtoMember(1)] public int cardInstId;
		[ProtoMember(2)] public int diamondLevel;
	}
}
