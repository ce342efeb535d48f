/*
 * Protocol-buffer pair of an integer and a string.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class IntStringProto
	{
		[ProtoMember(1)] public int intValue;
		[ProtoMember(2)] public string stringValue;
	}
}
