/*
 * Protocol-buffer list of ItemProto entries, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class ItemsProto
	{
		[ProtoMember(1)] public List<ItemProto> items = new List<ItemProto>();
	}
}
