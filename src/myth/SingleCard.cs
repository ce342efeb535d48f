/*
 * Protocol-buffer pair of an id and a 64-bit value.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class SingleCard
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public long value;
	}
}
