/*
 * Protocol-buffer wrapper for one 64-bit integer under tag 1.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class LongValueProto
	{
		[ProtoMember(1)] public long value;
	}
}
