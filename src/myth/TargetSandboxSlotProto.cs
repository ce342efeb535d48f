/*
 * Protocol-buffer slot entry: slot id, card id, card level and diamond level.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class TargetSandboxSlotProto
	{
		[ProtoMember(1)] public int slotId;
		[ProtoMember(2)] public int cardId;
		[ProtoMember(3)] public int cardlevel;
		[ProtoMember(4)] public int cardDiamond;
	}
}
