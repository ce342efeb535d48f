/*
 * Protocol-buffer reply wrapping the character snapshot under tag 1. It is null when the field is
 * absent.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class EnterGameRetProto
	{
		[ProtoMember(1)] public EnterGameCharProto enterGameChar;
	}
}
