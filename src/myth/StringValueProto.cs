/*
 * Protocol-buffer wrapper for one string under tag 1. The string is null when absent, since it has
 * no initial value.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class StringValueProto
	{
		[ProtoMember(1)] public string value;
	}
}
