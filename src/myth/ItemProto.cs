/*
 * Protocol-buffer stack of one item: its id and count.
 */
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class ItemProto
	{
		[ProtoMember(1)] public int id;
		[ProtoMember(2)] public int num;
	}
}
