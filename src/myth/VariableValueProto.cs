/*
 * Protocol-buffer id paired with a 64-bit value.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class VariableValueProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public long value;
	}
}
