/*
 * Protocol-buffer wrapper for one 32-bit integer under tag 1.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class IntValueProto
	{
		[ProtoMember(1)] public int value;
	}
}
