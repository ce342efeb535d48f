/*
 * Protocol-buffer list of items for one activity id, empty rather than null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class NormalActivityItemsProto
	{
		[ProtoMember(1)] public int activityId;
		[ProtoMember(2)] public List<NormalActivityItemProto> items = new List<NormalActivityItemProto>();
	}
}
