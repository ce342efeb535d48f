/*
 * Protocol-buffer swap that puts a card id into a slot.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class ChangeCardProto
	{
		[ProtoMember(1)] public int slotId;
		[ProtoMember(2)] public int toCardId;
	}
}
