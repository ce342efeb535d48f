/*
 * Protocol-buffer pair of a count and the day it last changed.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class CountChangeProto
	{
		[ProtoMember(1)] public int count;
		[ProtoMember(2)] public int lastday;
	}
}
