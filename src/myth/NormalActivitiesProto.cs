/*
 * Protocol-buffer list of activities sent with a 64-bit server time. The list is empty rather than
 * null when new.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace myth
{
	[ProtoContract]
	public class NormalActivitiesProto
	{
		[ProtoMember(1)] public List<NormalActivityProto> activities = new List<NormalActivityProto>();
		[ProtoMember(2)] public long serverTime;
	}
}
