/*
 * Protocol-buffer wrapper for a single boolean under tag 1.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class BoolValueProto
	{
		[ProtoMember(1)] public bool value;
	}
}
